/*
 * Twitter login and posting through TwitterCombo; the first instance's Start sets instance and
 * initializes the plugin with consumer credentials. login returns true only when already logged
 * in, otherwise opens the login dialog and returns false. Posts attach an image only when a path
 * is given.
 */
using Prime31;
using UnityEngine;

public class SendTwitter : MonoBehaviour {

	public static SendTwitter instance;
	public static int isTwitterLogin = 0;

	// Use this for initialization
	void Start () {
		if (instance == null) {
			instance = this;
		}else{
			return;
		}

		TwitterCombo.init ("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");
	}
	
	// Update is called once per frame
	void Update () {
	}

	public bool login(){
		isTwitterLogin = 0;
		bool result = TwitterCombo.isLoggedIn ();
		
		if( !result ){
			TwitterCombo.showLoginDialog();
		}else{
			return true;
		}
		return false;
	}
	
	public void SendTwitterMessage(string mes, string pathToImage = null){
		
		Debug.Log ("Twitter Send");
		
		Debug.Log ("mes = " + mes);
		Debug.Log ("imagePath = " + pathToImage);
		
		if (string.IsNullOrEmpty (pathToImage)) {
			TwitterCombo.postStatusUpdate (mes);
		}else{
			TwitterCombo.postStatusUpdate (mes, pathToImage);
		}
	}

	public void logout(){
		TwitterCombo.logout ();
	}

}
