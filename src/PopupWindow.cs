/*
 * Builds and drives the game's modal dialogs. Instantiate loads the prefab for the requested kind
 * under a panel and records it in the static instance. The caller then runs one Initialize method,
 * which fills the text and picks which of the Yes, No and Close buttons show. A Yes or No click
 * passes the answer to onClickYesNoDialog and closes. Close plays the child tween backwards if
 * there is one, then destroys the window, clears instance and calls onFinishedClose.
 */
using UnityEngine;
using System;

/// <summary>
/// 共通ポップアップウィンドウ
/// 種類ごとのプレハブ（PopupWindow_種類名）を読み込み、なければ共通のPopupWindowを使う
/// </summary>
public class PopupWindow : MonoBehaviour
{
	//-----------------------------------------------------
	// enum
	//-----------------------------------------------------
	public enum eType
	{
		Simple = 0,
		FirstConfirm,
		Webview,
		LargeText,
		Tutorial,
		GotLuck,
		AgeVerification,
		BuyStaminaSupply,
		StaminaSpeedLvUp,
		GotoShop,
		Tweet,
		TapToStart,
		NewCostume,
		Timeup,
		Pause,
		Continue,
		Continue2,
		GotoCostumeGet,
		ResetCostumeGet,
		PresentCode,
		MobileChange,
	}
	
	//-----------------------------------------------------
	// member variable
	//-----------------------------------------------------
	public eType type;
	
	[SerializeField] private UILabel labelTitle;
	[SerializeField] private UILabel labelMessage;
	
	// Yes, No, 閉じる ボタン
	[SerializeField] private UIButton buttonYes;
	[SerializeField] private UIButton buttonNo;
	[SerializeField] private UIButton buttonClose;
	
	// 投稿で回復するボタン（ドキドキ補給のみ）
	[SerializeField] private UIButton buttonShare;
	private Action onShare;
	
	// タイトル画像（PopupWindow_Simple）
	[SerializeField] private UISprite sprTitle;
	// コード入力欄（PopupWindow_PresentCode）
	[SerializeField] private UIInput uiInput;
	// ヒントボタン（PopupWindow_Pause）
	[SerializeField] private UIButton buttonHint;
	
	/// <summary>
	/// ボタンに触れた時のディレクトを通知
	/// </summary>
	public delegate void OnClickYesNoDialog( bool isYes );
	/// <summary>
	/// Stays null unless an Initialize method or the caller sets it; while null, Yes and No only
	/// close the window.
	/// </summary>
	public OnClickYesNoDialog onClickYesNoDialog;
	
	/// <summary>
	/// 閉じ終わった時のコールバック
	/// </summary>
	public Action onFinishedClose;
	
	/// <summary>
	/// 開いているポップアップ（閉じたらnull）
	/// </summary>
	public static PopupWindow instance = null;
	
	/// <summary>
	/// Guards Close so that a second click during the closing tween does nothing.
	/// </summary>
	private bool isClosing = false;
	
	/// <summary>
	/// インスタンス化
	/// </summary>
	public static PopupWindow Instantiate( eType type, UIPanel parentPanel = null ) {
		// Without a given panel, the first UIRoot found supplies one, and that root must carry a
		// UIPanel.
		if ( parentPanel == null ) {
			var uiRoot = GameObject.FindObjectOfType<UIRoot>();
			parentPanel = uiRoot.GetComponent<UIPanel>();
		}
		// The enum name forms the resource name, so FirstConfirm loads PopupWindow_FirstConfirm;
		// kinds without their own prefab get the shared PopupWindow.
		GameObject prefab = Resources.Load<GameObject>( "PopupWindow_" + type );
		if ( prefab == null ) {
			prefab = Resources.Load<GameObject>( "PopupWindow" );
		}
		GameObject go = NGUITools.AddChild( parentPanel.gameObject, prefab );
		// メニューより手前に表示して入力を受ける
		go.transform.localPosition = new Vector3( 0, 0, -500 );
		go.layer = LayerMask.NameToLayer( "PopupWindow" );
		go.SetActive( true );
		
		// instance points at the newest popup; opening another replaces it without closing this
		// one. type is set here, so it matches the request even with the shared prefab.
		instance = go.GetComponent<PopupWindow>();
		instance.type = type;
		
		return instance;
	}
	
	/// <summary>
	/// スクリーンショットの保存先（Application.CaptureScreenshot("screenshot.png")の書き込み先）
	/// </summary>
	public static string GetScreenshotPath() {
		return Application.persistentDataPath + "/screenshot.png";
	}
	
	//-----------------------------------------------------
	// 初期化
	//-----------------------------------------------------
	/// <summary>
	/// 利用規約の同意（同意で閉じる）
	/// </summary>
	public void InitializeFirstConfirm() {
		// LargeText shows only Close, so the button choice is overridden afterwards, leaving
		// agreeing as the only way out.
		InitializeLargeText( IdxResCS.IdxRes_Text.eID.PolicyData00 );
		SetButtons( true, false, false );
	}
	
	/// <summary>
	/// お知らせ
	/// </summary>
	public void InitializeNews() {
		Application.OpenURL( GameDefine.ANNOUNCE_URL );
		SetButtons( false, false, true );
	}
	
	/// <summary>
	/// タイトル画像とメッセージ（閉じるボタン）
	/// </summary>
	public void InitializeSimple( string titleSprite, string message ) {
		sprTitle.spriteName = titleSprite;
		labelMessage.text = message;
		SetButtons( false, false, true );
	}
	
	/// <summary>
	/// タイトル画像とメッセージ（OKボタン）
	/// </summary>
	public void InitializeTitleAndMessage( string titleSprite, string message ) {
		sprTitle.spriteName = titleSprite;
		labelMessage.text = message;
		SetButtons( true, false, false );
	}
	
	/// <summary>
	/// 年齢確認（はいで確認済みを保存してから callback(true)、いいえで callback(false)）
	/// </summary>
	public void InitializeAgeVerification( OnClickYesNoDialog callback ) {
		labelMessage.text = "ラックの購入には年齢の確認が必要です。\n\n20歳以上の方、または保護者の同意を\n得た方は「はい」を押してください。";
		SetButtons( true, true, false );
		// The agreement is stored and saved before callback runs, so the callback already sees
		// isConfirmedAge set.
		onClickYesNoDialog = ( isYes ) => {
			if ( isYes ) {
				SingletonMonoBehaviour<StatusMgr>.Instance.isConfirmedAge = true;
				SaveMgr.Save();
			}
			callback( isYes );
		};
	}
	
	/// <summary>
	/// 長い文章（IdxRes_Textの行）
	/// </summary>
	public void InitializeLargeText( IdxResCS.IdxRes_Text.eID id ) {
		// The text table is loaded anew on each call; the message is the text of the first entry
		// at the id's index.
		var file = new IdxResCS.File<IdxResCS.IdxRes_Text>( "IdxRes/IdxRes_Text" );
		labelMessage.text = file[(int)id][0].text;
		SetButtons( false, false, true );
	}
	
	/// <summary>
	/// 機種変更（同じオブジェクトのOtherMobileChangeWindowに任せる）
	/// </summary>
	public void InitializeMobileChange() {
		// Filling the window and choosing buttons are left to the OtherMobileChangeWindow on the
		// same object; this method calls no SetButtons.
		GetComponent<OtherMobileChangeWindow>().Initialize();
	}
	
	/// <summary>
	/// プレゼントコード入力（OKでOnClickButtonPresentCode）
	/// </summary>
	public void InitializePresentCode() {
		labelMessage.text = "プレゼントコードを入力してください。";
		SetButtons( true, false, true );
	}
	
	/// <summary>
	/// 入力されたコードが使えればラックを受け取り、Kiiにも送る
	/// </summary>
	public void OnClickButtonPresentCode() {
		var presentCodeMgr = SingletonMonoBehaviour<PresentCodeMgr>.Instance;
		string code = uiInput.value;
		// The index is looked up before the checks but used only once the code has passed them.
		int idx = presentCodeMgr.GetCodeIdx( code );
		// The checks run in order: empty, then invalid, then already used. Each failure only
		// rewrites the message and keeps the window open for another try.
		if ( string.IsNullOrEmpty( code ) ) {
			labelMessage.text = "コードが入力されていません。";
		}
		else if ( !presentCodeMgr.IsValid( code ) ) {
			labelMessage.text = "コードが正しくありません。";
		}
		else if ( presentCodeMgr.IsUsed( idx ) ) {
			labelMessage.text = "このコードは使用済みです。";
		}
		else {
			// On success the same window turns into the got-luck notice with Close only, showing
			// the count that Use returned.
			int luckNum = presentCodeMgr.Use( idx );
			KiiDataMgr.setPresentCode( code );
			InitializeGotLuck( luckNum );
		}
	}
	
	/// <summary>
	/// チュートリアル（同じオブジェクトのTutorialWindowに任せる）
	/// </summary>
	public void InitializeTutorial( TutorialMgr.eFlags flag ) {
		GetComponent<TutorialWindow>().Initialize( flag );
	}
	
	/// <summary>
	/// ラック獲得
	/// </summary>
	public void InitializeGotLuck( int luckNum ) {
		labelMessage.text = "ラックを" + luckNum + "個獲得しました";
		SetButtons( false, false, true );
	}
	
	/// <summary>
	/// ドキドキ回復スピードアップ
	/// </summary>
	public void InitializeStaminaSpeedLvUp() {
		// Shows staminaSpeedLv plus one, so a stored level of 2 reads Lv3.
		labelMessage.text = "ドキドキの回復スピードがLv" + (SingletonMonoBehaviour<StaminaMgr>.Instance.staminaSpeedLv + 1) + "にアップしました";
		SetButtons( false, false, true );
	}
	
	/// <summary>
	/// ドキドキ補給（Yesでラックで回復、1日1回は投稿で回復）
	/// </summary>
	public void InitializeStaminaSupply( OnClickYesNoDialog onYesNo, Action onShare ) {
		StaminaMgr staminaMgr = SingletonMonoBehaviour<StaminaMgr>.Instance;
		// The cost is the supplyCost of the idxResStaminaMax row for the current staminaMaxLv.
		labelMessage.text = "ラック" + staminaMgr.idxResStaminaMax[staminaMgr.staminaMaxLv].supplyCost + "個でドキドキを全回復しますか？";
		onClickYesNoDialog = onYesNo;
		this.onShare = onShare;
		SetButtons( true, true, false );
		// The share button shows only while isSupplyByTwitter is set; SetButtons does not touch
		// it.
		buttonShare.gameObject.SetActive( staminaMgr.isSupplyByTwitter );
	}
	
	/// <summary>
	/// ショップへ誘導（Yes/Noをcallbackへ）
	/// </summary>
	public void InitializeGotoShop( OnClickYesNoDialog callback ) {
		labelMessage.text = "ラックが足りません。ショップへ行きますか？";
		onClickYesNoDialog = callback;
		SetButtons( true, true, false );
	}
	
	/// <summary>
	/// スクリーンショット付きで投稿して閉じる
	/// </summary>
	public void InitializeTweet( string text ) {
		labelMessage.text = text;
		// Posts the text with the screenshot path and closes at once, so the message is visible at
		// most during the closing tween.
		SendTwitter.instance.SendTwitterMessage( text, GetScreenshotPath() );
		Close();
	}
	
	/// <summary>
	/// タップしてスタート（タップで閉じる）
	/// </summary>
	public void InitializeTapToStart( bool isContinue, int num, int limitTime ) {
		labelTitle.text = isContinue ? "コンティニュー" : "チャレンジ";
		// For a first try with num 5 and limitTime 60, the title reads チャレンジ and the message
		// starts 60秒以内に5か所を見つけてください.
		labelMessage.text = limitTime + "秒以内に" + num + "か所を見つけてください\n\nタップしてスタート";
		SetButtons( false, false, true );
		SingletonMonoBehaviour<SSEffectMgr>.Instance.Play( SSEffectMgr.eEffectId.TapStart );
	}
	
	/// <summary>
	/// コスチューム獲得
	/// </summary>
	public void InitializeNewCostume( int costumeId ) {
		labelMessage.text = "コスチューム「" + SingletonMonoBehaviour<CostumeMgr>.Instance.idxResCostumes[costumeId].costumeName + "」を手に入れました";
		SetButtons( false, false, true );
	}
	
	/// <summary>
	/// 時間切れ
	/// </summary>
	public void InitializeTimeup() {
		labelMessage.text = "時間切れです";
		SetButtons( false, false, true );
	}
	
	/// <summary>
	/// ギブアップ
	/// </summary>
	public void InitializeGiveUp() {
		labelMessage.text = "チャレンジをやめました";
		SetButtons( false, false, true );
	}
	
	/// <summary>
	/// 一時停止（ヒントボタンでonHint、ギブアップするかのYes/NoはonClickYesNoDialogへ）
	/// </summary>
	public void InitializePause( EventDelegate.Callback onHint ) {
		labelMessage.text = "ラック" + SingletonMonoBehaviour<CostumeMgr>.Instance.priceHint + "個でヒントを見られます\n\nギブアップしますか？";
		// Set replaces whatever the hint button's onClick list held with onHint.
		EventDelegate.Set( buttonHint.onClick, onHint );
		SetButtons( true, true, false );
	}
	
	/// <summary>
	/// コンティニュー（Yes/NoはonClickYesNoDialogへ）
	/// </summary>
	public void InitializeContinue() {
		labelMessage.text = "ラック" + SingletonMonoBehaviour<CostumeMgr>.Instance.priceContinue + "個でコンティニューしますか？";
		SetButtons( true, true, false );
	}
	
	/// <summary>
	/// コンティニューの確認（Yes/NoはonClickYesNoDialogへ）
	/// </summary>
	public void InitializeContinue2() {
		labelMessage.text = "ラックを" + SingletonMonoBehaviour<CostumeMgr>.Instance.priceContinue + "個使います。よろしいですか？\n（所持ラック" + SingletonMonoBehaviour<StatusMgr>.Instance.luckNum + "個）";
		SetButtons( true, true, false );
	}
	
	/// <summary>
	/// コスチューム取得チャレンジへ（DPの価格を表示、Yes/Noをcallbackへ）
	/// </summary>
	public void InitializeGotoCostumeGet( int costumeId, OnClickYesNoDialog callback ) {
		CostumeMgr costumeMgr = SingletonMonoBehaviour<CostumeMgr>.Instance;
		IdxResCS.IdxRes_Costume costume = costumeMgr.idxResCostumes[costumeId];
		// A costume already acquired is offered at priceHard, otherwise at price.
		int price = costumeMgr.costumeDatas[costumeId].isAcquired ? costume.priceHard : costume.price;
		labelMessage.text = price + "DPで「" + costume.costumeName + "」にチャレンジしますか？";
		onClickYesNoDialog = callback;
		SetButtons( true, true, false );
	}
	
	/// <summary>
	/// 今日のチャレンジをリセット（ラックの価格を表示、Yes/Noをcallbackへ）
	/// </summary>
	public void InitializeResetCostumeGet( int costumeId, OnClickYesNoDialog callback ) {
		IdxResCS.IdxRes_Costume costume = SingletonMonoBehaviour<CostumeMgr>.Instance.idxResCostumes[costumeId];
		labelMessage.text = "「" + costume.costumeName + "」は今日チャレンジ済みです。\nラック" + costume.priceResetChallengeTime + "個でもう一度チャレンジしますか？";
		onClickYesNoDialog = callback;
		SetButtons( true, true, false );
	}
	
	/// <summary>
	/// 投稿で回復（ログインしていなければログイン後に投稿）
	/// </summary>
	public void OnClickButtonShare() {
		// When login() returns false, the post waits for loginSucceededEvent.
		if ( SendTwitter.instance.login() ) {
			PostShare();
		}
		else {
			TwitterManager.loginSucceededEvent += OnTwitterLogin;
		}
	}
	
	private void OnTwitterLogin( string username ) {
		// Unsubscribes first so that a later login does not post again from this window.
		TwitterManager.loginSucceededEvent -= OnTwitterLogin;
		PostShare();
	}
	
	private void PostShare() {
		SendTwitter.instance.SendTwitterMessage( "ドキドキを補給しました！", GetScreenshotPath() );
		if ( onShare != null ) {
			onShare();
		}
		Close();
	}
	
	/// <summary>
	/// Only these three buttons are set; the share and hint buttons keep their own state.
	/// </summary>
	private void SetButtons( bool isYes, bool isNo, bool isClose ) {
		buttonYes.gameObject.SetActive( isYes );
		buttonNo.gameObject.SetActive( isNo );
		buttonClose.gameObject.SetActive( isClose );
	}
	
	//-----------------------------------------------------
	// ボタン
	//-----------------------------------------------------
	public void OnClickButtonYes() {
		// The answer goes out before Close, so the callback runs while this window is still
		// instance.
		if ( onClickYesNoDialog != null ) {
			onClickYesNoDialog( true );
		}
		Close();
	}
	
	public void OnClickButtonNo() {
		if ( onClickYesNoDialog != null ) {
			onClickYesNoDialog( false );
		}
		Close();
	}
	
	public void OnClickButtonClose() {
		Close();
	}
	
	/// <summary>
	/// ウィンドウ閉じる（閉じるアニメーションの後に破棄）
	/// </summary>
	public void Close() {
		if ( isClosing ) {
			return;
		}
		isClosing = true;
		// The first UITweener among the children is taken as the open animation and played
		// backwards. Its onFinished list is replaced so that only OnFinishedClose follows.
		UITweener tweener = GetComponentInChildren<UITweener>();
		if ( tweener ) {
			tweener.PlayReverse();
			EventDelegate.Set( tweener.onFinished, OnFinishedClose );
		}
		else {
			OnFinishedClose();
		}
	}
	
	public void OnFinishedClose() {
		// Destroy takes effect at the end of the frame, so the rest of this method still runs on a
		// live object.
		Destroy( gameObject );
		// 閉じ終わったコールバックで次のポップアップを開けるように先にクリア
		if ( instance == this ) {
			instance = null;
		}
		if ( onFinishedClose != null ) {
			onFinishedClose();
		}
	}
}
