using UnityEngine;

/// <summary>
/// OverWriterのサンプル
/// </summary>
public class OverWriterExample : MonoBehaviour {
    /// <summary>
    /// The sample's only state is one texture set in the inspector.
    /// </summary>
    public Texture2D texture;
}
