using UnityEngine;

public class AppVadorCall : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Fallback when the video ad has no stock: shows banner slot 0 instead.
	/// </summary>
	public void onAppVadorAdNoStock(){
		AdfurikunUtility.instance.showBannerAd (0);
	}
}
