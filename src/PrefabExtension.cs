/*
 * Prefab wraps a GameObject set through Unity serialization and exposes it through a getter with
 * no setter.
 */
using UnityEngine;

/// <summary>
/// PrefabExtensionのサンプル
/// </summary>
public class PrefabExtensionExample : MonoBehaviour {
    public Prefab prefab;
}

/// <summary>
/// Prefab
/// </summary>
[System.Serializable]
public class Prefab {
    [SerializeField]
    GameObject _gameObject;

    public GameObject gameObject {
        get { return _gameObject; }
    }
}
