using UnityEngine;

/// <summary>
/// Empty component; Awake, Start and Update do nothing.
/// </summary>
public class AppCCall : MonoBehaviour {
	// Use this for initialization
	void Awake () {
	
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
