/*
 * Wraps Facebook login, permission checks and photo posting behind one shared instance. The first
 * instance to wake sets instance, initializes the plugin and subscribes to session,
 * reauthorization and login-failure events. isFacebookLogin reads 0 after Login starts, 1 on
 * success and 2 on failure. CheckPermissions looks for email and publish_actions and can ask for
 * publish permission; a successful reauthorization rechecks without asking again. PostScoreToWall
 * uploads a saved screenshot with a message.
 */
using System.Collections.Generic;
using Prime31;
using UnityEngine;
using System.IO;

public class SendFacebook : MonoBehaviour
{
	public const string ICON_URL = "http://www.studio.example/common/img/siteTitle.gif";
	private const string FB_APP_ID = "YOUR_FACEBOOK_APP_ID";
	public static SendFacebook instance;
	/// <summary>
	/// Static so other classes can poll it; each Login resets it to 0.
	/// </summary>
	public static int isFacebookLogin = 0;

	private const string NEXT_ACTION_NONE = "NextActionNone";
	private const string NEXT_ACTION_POST_SCORE = "NextActionPostScore";
	private const string NEXT_ACTION_POST_TO_WALL = "NextActionPostToWall";
	private const string NEXT_ACTION_POST_REQUEST_PERMISSION = "NextActionRequestPermission";
	private string nextAction = NEXT_ACTION_NONE;
	private bool permissionIsValid;
	/// <summary>
	/// While non-null this list replaces the session's own permissions; Logout and
	/// RequestPermissions clear it.
	/// </summary>
	private List<object> currentPermissions;


	public bool loggedIn {
		get {
			return FacebookCombo.isSessionValid ();
		}
	}

	void Awake (){
		if (instance == null) {
			instance = this;
		}else{
			// Later copies return before subscribing, so events reach only the first instance.
			return;
		}
		
		FacebookCombo.init ();
		
		FacebookManager.sessionOpenedEvent += LoginSuccess;
		FacebookManager.reauthorizationSucceededEvent += ReauthSuccess;
		FacebookManager.loginFailedEvent += loginFailedEvent;
	}

	// Use this for initialization
	void Start(){
	}

	/// <summary>
	/// loginFailedEvent is not removed here, unlike the other two handlers, but in OnDestroy.
	/// </summary>
	void OnDisable(){
		FacebookManager.sessionOpenedEvent -= LoginSuccess;
		FacebookManager.reauthorizationSucceededEvent -= ReauthSuccess;
	}

	void OnDestroy(){
		FacebookManager.loginFailedEvent -= loginFailedEvent;
	}

	//ログイン成功
	void  LoginSuccess ()
	{
		isFacebookLogin = 1;
		Debug.Log (" *** GameFacebook >> LoginSuccess *** ");
	}

	//ログイン失敗
	void loginFailedEvent( P31Error error )
	{
		Debug.Log( "Facebook login failed: " + error );
		isFacebookLogin = 2;
	}

	//成功
	void ReauthSuccess (){
		Debug.Log (" *** Facebook >> ReauthSuccess ***"
		           +"  permissionIsValid: " + permissionIsValid);
		// Passing false keeps this handler from requesting permissions again and starting another
		// reauthorization.
		CheckPermissions (false);
	}

	public void Login(){
		isFacebookLogin = 0;
		// An already valid session skips the dialog and reports success at once.
		if (!FacebookAndroid.isSessionValid()) {
			Debug.Log("Facebook >> Login " + FacebookAndroid.getAccessToken());
			string[] permissionsStringArray = { "email" };
			FacebookCombo.loginWithReadPermissions(permissionsStringArray);
		} else {
			isFacebookLogin = 1;
		}
	}

	//ログアウト
	public void Logout ()
	{
		Debug.Log ("Facebook >> Logout");
		
		FacebookCombo.logout ();
		currentPermissions = null;
	}

	public bool CheckPermissions (bool requestIfNeeded = true)
	{
		Debug.Log ("Facebook >> CheckPermissions");

		// Without a session this returns false without requesting anything or updating
		// permissionIsValid.
		if (loggedIn == false)
			return false;
			
		bool bGotAllPermissions = false;
		int hasMatches = 0;
		bool refreshAccessToken = false;
		
		var currentSessionPermissions = FacebookAndroid.getSessionPermissions();
		// sessionRefresh once sets sessionPermissions to empty list, so we have to save the one from facebook ourselves
		if (currentPermissions != null)
			currentSessionPermissions = currentPermissions;
		
		if (currentSessionPermissions != null && currentSessionPermissions.Count > 0) {
			currentPermissions = new List<object>(currentSessionPermissions);
			foreach(string perm in currentSessionPermissions)
			{
				if (perm == "email" || perm == "publish_actions") {
					hasMatches++;
				}
			}
		}

		// Both names must be counted, e.g. [email, publish_actions] gives 2 and true, while
		// [email] gives 1 and false.
		if (hasMatches >= 2) {
			bGotAllPermissions = true;
		}
		
		if (requestIfNeeded && bGotAllPermissions == false) {
			RequestPermissions();
		}
		
		permissionIsValid = bGotAllPermissions;
		return bGotAllPermissions;
	}

	public void RequestPermissions ()
	{
		Debug.Log ("Facebook >> RequestPermissions");
		// Cleared so the next check reads permissions from the refreshed session.
		currentPermissions = null;
		string[] permissionsStringArray = {"publish_actions"};

		FacebookCombo.reauthorizeWithPublishPermissions(permissionsStringArray,FacebookSessionDefaultAudience.Everyone);
	}

	private void completionHandler( string error, object result )
	{
		// Errors are only logged; success shows a confirmation alert.
		if( error != null )
		{
			Debug.LogError( error );
		}
		else
		{
			Debug.Log( "Send OK!!!!" );
			Prime31.Utils.logObject( result );

			EtceteraAndroid.showAlert("投稿しました。", "Facebookへ投稿しました。", "閉じる" );
		}
	}

	public void PostScoreToWall (string mes)
	{
		// The screenshot must already be saved under persistentDataPath with FacebookComboUI's
		// filename, or nothing is posted.
		var path = Application.persistentDataPath + "/" + FacebookComboUI.screenshotFilename ;
		if (!File.Exists(path)) {
			Debug.LogError("there is no screenshot avaialable at path: " + path);
			return;
		}
		var imageBytes = File.ReadAllBytes (path);
		Facebook.instance.postImage( imageBytes, mes, completionHandler );
	}
}
