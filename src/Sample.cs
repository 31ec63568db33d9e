/*
 * Declares a MonoBehaviour with several two-element arrays of strings, textures and two
 * serializable classes, which Unity shows as fields in the Inspector.
 */
using UnityEngine;

/// <summary>
/// Hoge
/// </summary>
[System.Serializable]
public class Hoge {
    public string name;
    public int age;
}

/// <summary>
/// Fuga
/// </summary>
[System.Serializable]
public class Fuga {
    public Texture2D texture;
}

/// <summary>
/// Sample
/// </summary>
public class Sample : MonoBehaviour {
    public string[] texts1 = new string[2];
    public Texture2D[] textures = new Texture2D[2];
    /// <summary>
    /// new Hoge[2] holds two null slots, not Hoge objects, until something fills them.
    /// </summary>
    public Hoge[] hoges = new Hoge[2];
    public Fuga[] fugas = new Fuga[2];
    public string[] texts2 = new string[2];
    public string[] texts3 = new string[2];
    public string[] texts4 = new string[2];
    public string[] texts5 = new string[2];
    public string[] more = new string[2];   
}
