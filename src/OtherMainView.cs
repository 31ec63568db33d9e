/*
 * Drives the top page of the other-menu screen. On start it loads the menu sound set, finds the
 * enclosing UIPanel, shows the app version and resets the scroll bar. Its click handlers do one of
 * three things: swap this view's GameObject for the story, setting or agreement view; open a
 * PopupWindow parented to that panel; or hand a URL or email draft to the platform. Sub-views
 * return by reactivating this GameObject, so this page and the view it opened are not shown
 * together.
 */
using UnityEngine;

/// <summary>
/// その他ビュー
/// </summary>
public class OtherMainView : MonoBehaviour
{
	/// <summary>
	/// ストーリービュー
	/// </summary>
	public OtherStoryView	storyView;
	
	/// <summary>
	/// セッティングビュー
	/// </summary>
	public OtherSettingView	settingView;
	
	public	GameObject	agreementView;
	
	/// <summary>
	/// パネル
	/// </summary>
	UIPanel		uiPanel;

	/// <summary>
	/// アプリケーションバーション
	/// </summary>
	[SerializeField]
	UILabel		labelAppVersion;

	/// <summary>
	/// スクロールバー
	/// </summary>
	[SerializeField]
	UIScrollBar	scrollBar;

	void Start()
	{
		// Loads the sound set that PlaySe_ButtonOk and PlaySe_ButtonCancel index into through
		// IdxRes_SoundMenu IDs, so those calls depend on this load.
		SoundDriver.LoadAudioClip( "IdxRes_SoundMenu" );

		// A panel already set is kept. Otherwise the nearest UIPanel up the hierarchy becomes the
		// parent for the popups opened here.
		if (!uiPanel) {
			uiPanel	= transform.GetComponentInParent<UIPanel>();
		}

		if (labelAppVersion) {
			labelAppVersion.text	= "Ver." + GameDefine.APP_VERSION;
		}
		
		// Zero puts the scroll list back at its start each time Start runs.
		scrollBar.value	= 0.0f;
	}

	void Update()
	{
	}

	public void OnClickDebugMenu()
	{
	}
	
	/// <summary>
	/// Story and tutorial share one OtherStoryView. The mode passed to Initialize decides which
	/// list it builds, and switching modes rebuilds the buttons.
	/// </summary>
	public void OnClickStory()
	{
		gameObject.SetActive( false );
		storyView.gameObject.SetActive( true );
		storyView.Initialize( OtherStoryView.eMode.Story );
	}
	
	public void OnClickTutorial()
	{
		gameObject.SetActive( false );
		storyView.gameObject.SetActive( true );
		storyView.Initialize( OtherStoryView.eMode.Tutorial );
	}
	
	public void OnClickSetting()
	{
		gameObject.SetActive( false );
		settingView.gameObject.SetActive( true );
	}
	
	public void OnClickAgreement()
	{
		gameObject.SetActive( false );
		agreementView.SetActive(true);
	}
	
	/// <summary>
	/// The agreement view is a bare GameObject with no script of its own, so this view both hides
	/// it and shows itself again.
	/// </summary>
	public void OnClickBackToMainView()
	{
		agreementView.SetActive(false);
		gameObject.SetActive( true );
	}
	
	/// <summary>
	/// Both legal-text buttons use the same large-text popup and differ only in the text ID.
	/// </summary>
	public void OnClickTermsOfService()
	{
		PopupWindow popup = PopupWindow.Instantiate( PopupWindow.eType.LargeText, uiPanel );
		popup.InitializeLargeText( IdxResCS.IdxRes_Text.eID.PolicyData00 );
	}
	
	public void OnClickShikin()
	{
		PopupWindow popup = PopupWindow.Instantiate( PopupWindow.eType.LargeText, uiPanel );
		popup.InitializeLargeText( IdxResCS.IdxRes_Text.eID.PolicyData01 );
	}
	
	public void OnClickTokushouhou()
	{
		Application.OpenURL( GameDefine.TOKUSHOUHOU_URL );
	}
	
	public void OnClickPersonalInfo()
	{
		Application.OpenURL( GameDefine.PERSONAL_INFO_URL );
	}
	
	public void OnClickNews()
	{
		PopupWindow popup = PopupWindow.Instantiate( PopupWindow.eType.Webview, uiPanel );
		popup.InitializeNews();
	}

	public void OnClickMobileChange()
	{
		PopupWindow popup = PopupWindow.Instantiate( PopupWindow.eType.MobileChange, uiPanel );
		popup.InitializeMobileChange();
	}

	//コンタクトメールの設定
	public void OnClickContact()
	{
		string	TO		=	"app-user-support@support.example";
		TO		=	"android-user-support@support.example";
		// Builds a support email draft from a notice line, the stored Kii user name as the inquiry
		// code, and the device model and OS joined by a comma. A field is left open for the user's
		// message.
		string	BODY	= string.Empty;

		BODY	+= SystemInfo.deviceModel + ", ";
		BODY	+= SystemInfo.operatingSystem;
		
		string	BODY_BEFORE	= "※すでに入力されている項目は消去しないようにお願いいたします。\n\n";
		string	KII_NAME	= PlayerPrefs.GetString("Kii_UserName");
		
		// BODY held only the device string until here. This wraps it in the full template.
		BODY	= BODY_BEFORE + "問い合わせコード : " + KII_NAME + "\n" + "使用端末 : " + BODY + "\n" + "お問い合わせ内容 : ";

		EtceteraAndroid.showEmailComposer( TO, "ドキコスサポート", BODY, false );
	}

	public void OnClickReview()
	{
		EtceteraAndroid.openReviewPageInPlayStore( false );
	}
	
	public void OnClickWebsite()
	{
		Application.OpenURL( "http://www.game.example/official/" );
	}
	
	/// <summary>
	/// Each app link logs an analytics event before opening its store page.
	/// </summary>
	public void OnClickJupiterAppIcon00()
	{
		MELTATECUnityPlugins.trackEvent("ミラージュアプリ", "罠はじ", string.Empty);
		Application.OpenURL( "https://play.google.com/store/apps/details?id=com.example.wana" );
	}
	
	public void OnClickJupiterAppIcon01()
	{
		MELTATECUnityPlugins.trackEvent("ミラージュアプリ", "スマピク", string.Empty);
		Application.OpenURL( "https://play.google.com/store/apps/details?id=com.example.smapic" );
	}
	
	public void PlaySe_ButtonOk()
	{
		SoundDriver.PlaySe( (int)IdxResCS.IdxRes_SoundMenu.eID.ButtonOk, true );
	}
	
	public void PlaySe_ButtonCancel()
	{
		SoundDriver.PlaySe( (int)IdxResCS.IdxRes_SoundMenu.eID.ButtonCancel, true );
	}
}
