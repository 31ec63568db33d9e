using UnityEngine;

public class GameFeatCall : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Both entry points reuse one static field, so instance and static callers share the same
	/// GameFeatUtility reference.
	/// </summary>
	public void GameFeatWallOpen(){		
		gamefeat = GameFeatUtility.instance;
		gamefeat.loadGF ();
	}

	public static void GameFeatWallOpen_static(){		
		gamefeat = GameFeatUtility.instance;
		gamefeat.loadGF ();
	}

	private static GameFeatUtility gamefeat;
}
