/*
 * Moves an account between devices through Kii Cloud. The output path writes save data into a
 * BackupData object in the current user's UserData bucket. Once the async save succeeds, it shows
 * the stored user name and password so the player can mail them to themself. The input path logs
 * out, logs in with the typed ID and password, and reads that account's BackupData object. On
 * success it stores those credentials in PlayerPrefs, loads the data and asks for a restart; on
 * failure it logs back into the stored account.
 */
using UnityEngine;
using KiiCorp.Cloud.Storage;

/// <summary>
/// その他ビュー　
/// </summary>
[RequireComponent(typeof(PopupWindow))]
public class OtherMobileChangeWindow : MonoBehaviour
{
	[SerializeField]
	UILabel	textInheritingId;
	[SerializeField]
	UILabel	textInheritingPass;
	[SerializeField]
	UILabel	textBackupId;
	[SerializeField]
	UILabel	textBackupPass;
	[SerializeField]
	UIButton	buttonClose;
	[SerializeField]
	UIButton	buttonOutput;
	[SerializeField]
	UIButton	buttonMail;
	
	[SerializeField]
	UIInput				uiInput;			// アカウントＩＤ
	[SerializeField]
	UIButton			buttonInputOk;		// アカウントＩＤ
	
	[SerializeField]
	GameObject	goBeforeSave;
	[SerializeField]
	GameObject	goAfterSave;
	
	
	
	string	inheritingId = string.Empty;
	string	inheritingPass = string.Empty;

	[SerializeField]
	PopupWindow	popupWindow;

	public void Initialize()
	{
		// inheritingId is filled only by a successful save. An empty value therefore means this
		// window has not exported yet, and it shows the pre-save layout with the output button.
		if ( string.IsNullOrEmpty(inheritingId) ){
			goBeforeSave.SetActive(true);
			goAfterSave.SetActive(false);
			buttonOutput.gameObject.SetActive(true);
			textInheritingId.gameObject.SetActive(false);
		}else{
			goBeforeSave.SetActive(false);
			goAfterSave.SetActive(true);
			buttonOutput.gameObject.SetActive(false);
			textInheritingId.gameObject.SetActive(true);
		}
	}

	public void OnClickButtonMail()
	{
		// The recipient field holds a prompt asking the user to enter their own address. The body
		// carries the backup ID and password read from PlayerPrefs.
		string	TO		=	"自分のメールアドレスを入れてください。";
		string	BODY	= "※バックアップ用のIDとパスワードです。\r\n大切に保管してください。\n\n紛失された場合は\n\r再発行をお願い致します。";
		string	KII_NAME	= PlayerPrefs.GetString("Kii_UserName");
		string	KII_PASSWORD	= PlayerPrefs.GetString("Kii_Password");
		
		BODY	+= "ID:\r\n " + KII_NAME + "\r\n\r\n";
		BODY	+= "パスワード:\r\n " + KII_PASSWORD + "\r\n";

		EtceteraAndroid.showEmailComposer( TO, "ドキコスバックアップID情報", BODY, false );
	}


	private static KiiUserCallback dl;
	
	void Save_BackupData(KiiObject obj)
	{
		SaveMgr.SaveBackupKiiData( obj );
	}
	
	void Load_BackupData(KiiObject obj)
	{
		SaveMgr.LoadBackupKiiData( obj );
	}

	// 機種変更用出力ボタン
	public void OnClickButtonOutput()
	{
		// These values are read before the async save, so the callback shows the credentials that
		// were stored when the export began.
		string	_uuid		= PlayerPrefs.GetString( "Kii_UserName" );
		string	_password	= PlayerPrefs.GetString( "Kii_Password" );
		
		Debug.Log( _uuid );
		
		KiiUser user = KiiUser.CurrentUser;
		
		// Without a logged-in user there is no bucket to write to, so the failure popup is shown
		// instead.
		if ( user == null ) {
			
			Debug.Log("login error");
			OnFailedSave();
			return;
			
		}
		
		// バケットにバックアップデータを入れる
		KiiBucket bycket = user.Bucket("UserData");
		KiiObject obj = bycket.NewKiiObject("BackupData");
		
		// SaveMgr fills the object's fields first, and SaveAllFields then uploads what is set at
		// that moment.
		Save_BackupData( obj );
		
		// The callback runs after the network round trip. On error the layout stays in its
		// pre-save state and the failure popup appears.
		obj.SaveAllFields (
			true,
			(KiiObject _obj, System.Exception e) => {
					
				if (e != null) {
					Debug.LogError("Failed to save" + e.ToString());
					OnFailedSave();
					return;
				}
				
				// Setting inheritingId makes later Initialize calls show the post-save layout.
				inheritingId	=	_uuid;
				inheritingPass	=	_password;
				
				textInheritingId.text = inheritingId;
				textInheritingId.gameObject.SetActive(true);
				
				textInheritingPass.text =  inheritingPass;
				textInheritingPass.gameObject.SetActive(true);
				
				goBeforeSave.SetActive(false);
				goAfterSave.SetActive(true);
				
				buttonOutput.gameObject.SetActive(false);
				buttonMail.gameObject.SetActive(true);
						
				MELTATECUnityPlugins.trackEvent("機種変更", "保存", string.Empty);
			});
	}

	// 保存に失敗したら
	void OnFailedSave()
	{
		PopupWindow.Instantiate( PopupWindow.eType.Simple, null ).InitializeSimple( "Window00_Text16", "バックアップの保存に失敗しました。\n\n通信環境の良い所で\nもう一度お試しください。" );
	}

	// バックアップ用入力ポタン
	public void OnClickButtonInputOk()
	{
		// Logs out first so the login below replaces the session with the typed backup account.
		KiiUser.LogOut();
		
		//入力バックアップパスワード
		KiiUser.LogIn( textBackupId.text, textBackupPass.text,
			(KiiUser user, System.Exception e) => {
		
				if (e != null) {
					Debug.Log("LoginError!!!" + e.ToString());
					KiiUser.LogOut();
					
					string	KII_NAME		= PlayerPrefs.GetString( "Kii_UserName" );
					string	KII_PASSWORD	= PlayerPrefs.GetString( "Kii_Password" );
					
					// Logs back into the device's own stored account so a wrong backup ID does not
					// leave the session logged out. The outcome is only logged.
					KiiUser.LogIn( KII_NAME, KII_PASSWORD, (KiiUser user3, System.Exception e3 ) => {
						if( e3 != null ) {
							Debug.Log("Reset LoginError!!!" + e3.ToString());
							return;
						}
						
						Debug.Log("Reset Login!!!");
						return;
					});
					
					return;
				}
				Debug.Log("BackupLogin!!!");
				
				KiiUser user2 = KiiUser.CurrentUser;
				if(user2 == null){
					Debug.Log("Backuplogin error");
					return;
				}
		
				// Addresses the object named BackupData in the backup user's UserData bucket, the
				// same bucket and name the output path writes. Refresh then fetches its fields.
				System.Uri uri = new System.Uri("kiicloud://users/"+user2.ID+"/buckets/UserData/objects/BackupData");
				KiiObject obj = KiiObject.CreateByUri(uri);
				obj.Refresh(
					(KiiObject refreshedObj, System.Exception e2) => {
		
						if (e2 != null) {
							Debug.LogError("Failed to query " + e2.ToString());
							// 元のアカウントに戻す
							KiiUser.LogOut();
							KiiUser.LogIn( PlayerPrefs.GetString( "Kii_UserName" ), PlayerPrefs.GetString( "Kii_Password" ), (KiiUser user3, System.Exception e3 ) => {
								if( e3 != null ) {
									Debug.Log("Reset LoginError!!!" + e3.ToString());
								}
							});
							PopupWindow.Instantiate( PopupWindow.eType.Simple, null ).InitializeSimple( "Window00_Text16", "バックアップデータを取得できませんでした。\n\nもう一度お試しください。" );
						}
						else{
							// The stored credentials are switched only after the backup data has
							// been fetched. From here on they match the session already logged in.
							PlayerPrefs.SetString( "Kii_UserName", textBackupId.text );
							PlayerPrefs.SetString( "Kii_Password", textBackupPass.text );
							PlayerPrefs.Save();
							
							// After loading, OnSuccessPassword hides this window, and its popup's
							// close handler reloads the scene.
							Load_BackupData( obj );
							OnSuccessPassword();
						}
					}
				);
			}
		);
	}
	
	// パスワードが成功したら
	public void OnSuccessPassword()
	{		
		gameObject.SetActive(false);
		
		PopupWindow popup = PopupWindow.Instantiate( PopupWindow.eType.Simple, null );
		
		string message	=	"端末の引継ぎが完了しました。\n\n更新のため\nアプリを再起動します。";
		popup.InitializeTitleAndMessage( "Window00_Text16", message );
		popup.onFinishedClose = OnFinishedCloseSuccess;
		
		MELTATECUnityPlugins.trackEvent("機種変更", "完了", string.Empty);
	}

	public void OnFinishedCloseSuccess()
	{
		// Reloads the scene named Level0 so the app starts again with the loaded data.
		Application.LoadLevel("Level0");
	}
	
	public void OnClickButtonClose()
	{
		// Closes through the required PopupWindow component rather than just deactivating this
		// object.
		popupWindow.Close();
	}
	
	
	
}
