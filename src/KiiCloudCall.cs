/*
 * Signs the device into Kii Cloud with an account it creates itself, then reads a remote config
 * object into KiiDataMgr.kiiData. One instance persists across scenes. Start logs in with the
 * stored name and password, or, when both are empty and the home prologue tutorial is finished,
 * registers a user named by a fresh GUID with a random 8-character password. Registration saves
 * the credentials and logs in; login saves the access token and fetches the config, which can
 * switch off ad and announce flags and show an update prompt.
 */
using System;
using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using KiiCorp.Cloud.Storage;
using KiiCorp.Cloud.Unity;


public class KiiCloudCall : KiiInitializeBehaviour
{
	private static readonly string passwordChars = "0123456789abcdefghijklmnopqrstuvwxyz";
	private static KiiCloudCall mInstance;
	
	public static KiiCloudCall instance  {
		get {
			return mInstance;
		} 
	}
	
	/// <summary>
	/// App settings are assigned before base.Awake so the base initialization sees them.
	/// </summary>
	public override void Awake(){
		AppID = "YOUR_KII_APP_ID";
		AppKey = "YOUR_KII_APP_KEY";
		Site = KiiCorp.Cloud.Storage.Kii.Site.US;
		Debug.Log ("Kii Awake start");
		base.Awake();

		// A second copy destroys its object, though base.Awake has already run for it.
		if (mInstance == null){
			Debug.Log ("Kii Awake Instance NULL");
			mInstance = this;
			DontDestroyOnLoad (this.gameObject);
		} else {
			Debug.Log ("Kii Awake Instance AlreadySet");
			Destroy (this.gameObject);
		}
	}

	// Use this for initialization
	void Start () {
		Debug.Log("Start");
		string Kii_User = PlayerPrefs.GetString("Kii_UserName");
		string Kii_Pass = PlayerPrefs.GetString("Kii_Password");
		
		Debug.Log("GetUser : " + Kii_User);
		
		// When only one of the two values is empty, the else branch still tries to log in with
		// them.
		if((Kii_User.Length == 0) && (Kii_Pass.Length == 0)){
			if( SingletonMonoBehaviour<TutorialMgr>.Instance.IsFinished( TutorialMgr.eFlags.HomePrologue ) ) { 
				Debug.Log("RegUser");
				registUser ();
			}
		} else {
			Debug.Log("Already Make User");
			KiiLogin(Kii_User, Kii_Pass);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Static but works through mInstance, so it must run after an Awake has set it.
	/// </summary>
	public static void registUser(){
		KiiCloudCall _this = mInstance;

		string _uuid = string.Empty;
		string _password = string.Empty;

		_uuid = System.Guid.NewGuid().ToString();
		Debug.Log ("MakeID : " + _uuid);
		KiiUser user = null;
		try
		{
			user = KiiUser.BuilderWithName (_uuid).Build ();
		}
		catch (System.Exception e)
		{
			Debug.Log ("Failed to signup " + e.ToString ());
			return;
		}

		_password = _this.GeneratePassword(8);

		Debug.Log ("MakeUser : " + _uuid);
		user.Register (_password, delegate(KiiUser registeredUser, Exception e) {
			if (e != null) {
				Debug.Log ("Save Error :" + e.ToString ());
				return; 
			}

			// Credentials are stored only after the server accepts the registration, so a failed
			// attempt leaves both empty and a later Start tries again.
			PlayerPrefs.SetString("Kii_UserName",_uuid);
			PlayerPrefs.SetString("Kii_Password",_password);
			PlayerPrefs.Save();
			
			Debug.Log ("Save User");

			_this.KiiLogin(_uuid,_password);
		});
	}
	
	private string GetDeviceID(){
		string device_id = PlayerPrefs.GetString("deviceId", null);
		
		if (device_id == null || device_id.Length == 0){
			device_id = System.Guid.NewGuid().ToString(); 
		}
		
		if (device_id == null)
		{
			device_id = System.Guid.NewGuid().ToString();
			PlayerPrefs.SetString("deviceId", device_id);
			PlayerPrefs.Save();
		}
		
		return device_id;
	}

	public string GeneratePassword(int length){
		StringBuilder builder = new StringBuilder (length);
		RNGCryptoServiceProvider random = new RNGCryptoServiceProvider ();
		byte[] buffer = new byte[4];
		for(int i = 0; i < length; i++)
		{
			random.GetBytes (buffer);
			// Each character comes from a 32-bit random value modulo 36, e.g. 100 % 36 = 28, which
			// picks 's'.
			int index = (int)(BitConverter.ToUInt32 (buffer, 0) % (uint)passwordChars.Length);
			builder.Append (passwordChars [index]);
		}
		return builder.ToString ();
	}

	public void KiiLogin(string _uuid, string _password){
		KiiUser.LogIn (_uuid, _password, delegate(KiiUser user, Exception e) {
			if (e != null) {
				Debug.Log ("LoginError!!!" + e.ToString ());
				return; 
			}
			
			Debug.Log ("Login!!!");
			
			PlayerPrefs.SetString("Kii_AccessToken",KiiUser.AccessToken);
			PlayerPrefs.Save();
			
			getKiiGameData ();
		});
	}

	public void getKiiGameData(){

		// Set first so version holds the app's own value when no user is logged in or the fetch
		// fails.
		KiiDataMgr.kiiData.version = GameDefine.APP_VERSION;
		if (KiiUser.CurrentUser != null) {

			Uri targetUri = new Uri("kiicloud://buckets/DokiCosConfig/objects/MasterData00_Android");

			KiiObject obj = KiiObject.CreateByUri(targetUri);
			obj.Refresh(delegate(KiiObject refreshedObj, Exception e){
				if (e != null)
				{
					string errorString = "Data Get Execution failed : " + e.ToString();
					Debug.Log (errorString);
					return;
				}
				
				KiiDataMgr.kiiData.version = (string)obj["Version"];
				KiiDataMgr.kiiData.announce = (bool)obj["Announce"];
				KiiDataMgr.kiiData.presentCode = (bool)obj["PresentCode"];
				KiiDataMgr.kiiData.ad_wall = (bool)obj["AD_Wall"];
				KiiDataMgr.kiiData.ad_icon = (bool)obj["AD_Icon"];
				KiiDataMgr.kiiData.ad_popup = (bool)obj["AD_Popup"];
				KiiDataMgr.kiiData.ad_appvador = (bool)obj["AD_AppVador"];

				KiiDataMgr.kiiData.reviewversion = (string)obj["ReviewVersion"];

				// System.Version needs at least major.minor, e.g. "1.2"; when the remote
				// ReviewVersion equals this build's version, announce and every ad flag are forced
				// off.
				System.Version ver = new System.Version (KiiDataMgr.kiiData.reviewversion);
				System.Version mVer = new System.Version (GameDefine.APP_VERSION);
			    
				if(ver == mVer){
					KiiDataMgr.kiiData.announce = false;
					KiiDataMgr.kiiData.ad_appvador = false;
					KiiDataMgr.kiiData.ad_wall = false;
					KiiDataMgr.kiiData.ad_icon = false;
					KiiDataMgr.kiiData.ad_popup = false;
				}

				{
					System.Version kiiVer = new System.Version (KiiDataMgr.kiiData.version);
					System.Version appVer = new System.Version (GameDefine.APP_VERSION);
					//最新版であるかの判定
					if(kiiVer > appVer){
						EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;
						EtceteraAndroid.showAlert( "更新情報", "最新版がリリースされています。", "更新する" );
					}
				}
			});
		}
	}

	private void alertButtonClickedEvent( string message )
	{
		// The handler removes itself first, so one prompt leads to at most one store page opening.
		EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
		Application.OpenURL (GameDefine.STORE_URL_ANDROID);
	}
}

public class KiiCloudData{
}
