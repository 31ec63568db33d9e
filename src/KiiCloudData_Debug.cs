/*
 * Debug screen for the DokiCosConfig bucket: Start shows the cached remote version in a label,
 * upload_config writes the label text and the present-code and AppVador toggles into object
 * MasterData00_Debug, and all_delete_asset deletes every object in the bucket. Other buttons clear
 * the stored Kii credentials or load the Seq_Test scene.
 */
using UnityEngine;
using System;
using KiiCorp.Cloud.Storage;


public class KiiCloudData_Debug : MonoBehaviour {
	
	private UnityEngine.Vector2 scrollViewVector = UnityEngine.Vector2.zero;
	private string innerText = "I am inside the ScrollView";
	private static KiiObjectCallback objectCallback;

	// Use this for initialization
	void Start () {	
		//テキスト
		GameObject goLabel = GameObject.Find("Launcher/UI Root/Contents/Input/Label").gameObject;
		UILabel textSave = goLabel.transform.GetComponent<UILabel>();
		
		//バージョン再表示
		if(KiiDataMgr.kiiData.version.Length != 0){
			textSave.text = KiiDataMgr.kiiData.version;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void all_delete_asset(){

		KiiQuery query = new KiiQuery();

		try {
			// Runs a synchronous query and deletes every object in the bucket; errors are
			// logged for each object and for the whole call.
			KiiQueryResult<KiiObject> result = Kii.Bucket("DokiCosConfig").Query(query);

			Debug.Log("delete object ");

			foreach (KiiObject o in result){
				try{
					Debug.Log("delete");
					o.Delete();
				}catch (Exception e){
					Debug.Log("Execution failed : " + e.ToString());
				}
			}

		} catch (Exception e) {
			Debug.Log("Execution failed : " + e.ToString());
		}
	}

	public void upload_config(){

		KiiObject obj = Kii.Bucket("DokiCosConfig").NewKiiObject("MasterData00_Debug");
		// バージョン
		GameObject gameObject_version = GameObject.Find("UI Root/Contents/Input/Label").gameObject;
		UILabel textSave = gameObject_version.transform.GetComponent<UILabel>();
		//プレゼントコード
		Transform Trans_presentcode = GameObject.Find("UI Root/Contents/CheckPresentCode").transform;
		// A toggle counts as on when its UILabel_on child is active.
		bool checkpresentcode = Trans_presentcode.FindChild ("UILabel_on").gameObject.activeSelf;
		//アプリVader
		Transform Trans_appVard = GameObject.Find ("UI Root/Contents/CheckAppVador").transform;
		bool checkappVard = Trans_appVard.FindChild ("UILabel_on").gameObject.activeSelf;

		obj["Version"] = textSave.text;
		obj["PresentCode"] = checkpresentcode;
		// Announce, the other AD_* fields and ReviewVersion are not written here.
		obj["AD_AppVador"] = checkappVard;

		// The save result is only logged; nothing on screen reports success or failure.
		obj.SaveAllFields (true, delegate(KiiObject savedObj, Exception e) {
			if (e != null) {
				Debug.Log( "Execution failed : " + e.ToString() );
				return;
			}

			Debug.Log("object created successfully.");
		});
	}

	public void OnClickUserDelete(){
		Debug.Log("CommDebugボタンPush");
		// Both empty strings are the condition KiiCloudCall.Start checks before registering a new
		// user.
		PlayerPrefs.SetString("Kii_UserName", string.Empty);
		PlayerPrefs.SetString("Kii_Password", string.Empty);
	}

	// タイトルに戻る
	public void OnClickExit() {
		Debug.Log("CommDebugボタンPush");

		string name = "Seq_Test";
		if ( !string.IsNullOrEmpty( name ) ) {
			Application.LoadLevel( name );
		}
	}

}
