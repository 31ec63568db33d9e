/*
 * Plays a scripted event, prologue, ending or a costume event, as a chain of cuts loaded from an
 * event table. InitializeCut lays out the window for the cut's type, starts or stops BGM, swaps or
 * poses the girl sprite, plays the cut's voice and points onTapWindow at InitializeNextCut. Update
 * reveals Normal cuts line by line and arms tap waiting after set delays. Taps, the Yes/No
 * handlers and the fade callbacks move cutId on by the cut's relative nextYes or nextNo offset.
 * When an offset lands past the last cut, the window closes, hands its girl sprite to
 * onFinishedEvent and destroys itself.
 */
using UnityEngine;
using System.Collections;
using System;

public class EventWindow : MonoBehaviour
{
	//-----------------------------------------------------
	// enum
	//-----------------------------------------------------
	public enum eEventType
	{
		Prologue = 0,
		Ending,
		Costume,
	}
	
	public enum eWindowType
	{
		/// <summary>
		/// Values are cast straight from each cut's windowType number, so their order must match
		/// the table.
		/// </summary>
		Normal = 0,
		TextWindow,
		Voice,
		Choice,
		Chat,
	}
	
	public enum eFadeType
	{
		/// <summary>
		/// Compared with each cut's fadeType number. FadeIn fades in when the cut opens, and
		/// FadeOut fades out before leaving it.
		/// </summary>
		FadeNon = 0,
		FadeIn,
		FadeOut,
	}
	
	public enum ePlayScene
	{
		/// <summary>
		/// Home keeps the skip button hidden and registers the user on a Yes answer; any other
		/// scene shows skip.
		/// </summary>
		Home = 0,
		Other,
	}
	
	//-----------------------------------------------------
	// member variable
	//-----------------------------------------------------
	private eEventType eventType;
	public ePlayScene playScene = ePlayScene.Home;
	public eWindowType windowType = eWindowType.Normal;
	
	[SerializeField] private UIPanel uiPanel;
	
	// 黒のマスク
	[SerializeField] private GameObject goBlackMask;
	
	// 白のマスク
	[SerializeField] private GameObject goWhiteMask;
	
	// 選択式のウィンドウ
	[SerializeField] private GameObject goWindow;
	
	// チャット用ウィンドウ
	[SerializeField] private GameObject goWindowChat;
	[SerializeField] private GameObject goWindowChatName;
	
	// 通常テキスト
	[SerializeField] private UILabel labelMessage;
	
	// チャット用テキスト
	[SerializeField] private UILabel labelMessage2;
	[SerializeField] private UILabel labelMessageName;
	[SerializeField] private UILabel labelMessageChat;
	
	// Yes, No ボタン
	[SerializeField] private UIButton buttonYes;
	[SerializeField] private UIButton buttonNo;
	
	// 声を再生するボタン
	[SerializeField] private UIButton buttonVoice;
	
	// スキップボタン
	[SerializeField] private UIButton buttonSkip;
	
	// TAP ICON
	[SerializeField] private GameObject goIconTap;
	
	// 少女のsprite
	private GirlSprite girlSprite;
	
	// 背景画像
	private MenuBGObj bgObj;
	
	/// <summary>
	/// カメラ
	/// </summary>
	private UICamera uiCamera;
	private LayerMask layerMaskTmp;
	
	/// <summary>
	/// ボタンに触れた時のディレクトを通知
	/// </summary>
	public delegate void OnClickYesNoDialog( bool isYes );
	/// <summary>
	/// Every InitializeCut reassigns this to OnClickButtonYesNo, so a handler set from outside
	/// lasts only until the next cut.
	/// </summary>
	public OnClickYesNoDialog onClickYesNoDialog;
	
	/// <summary>
	/// 終了時のコールバック
	/// </summary>
	public Action<GirlSprite> onFinishedEvent;
	
	/// メッセージウィンドウをタップした時の処理
	public Action onTapWindow;
	
	/// <summary>
	/// 表示中の演出idxRes
	/// </summary>
	private IdxResCS.IdxRes_EventPrologue idxResCut;
	/// <summary>
	/// Every cut of the current event. Cut ids index this array, and transitions move by offsets
	/// relative to the current cut.
	/// </summary>
	private IdxResCS.IdxRes_EventPrologue[] idxResEvent;
	
	
	/// <summary>
	/// テキスト自動送り用のカウンタ
	/// </summary>
	private float timeCnt;
	
	/// <summary>
	/// メッセージ自動送りの間隔
	/// </summary>
	private readonly float TIME_AUTO_MESSAGE = 0.5f;
	/// <summary>
	/// Number of newline-separated lines in labelMessage. In Normal cuts, maxLineCount is how many
	/// of them are shown.
	/// </summary>
	private int lineMax;
	private string[] linesText;
	
	/// <summary>
	/// インデックス
	/// </summary>
	private int cutId = -1;
	
	/// <summary>
	/// 行タップ待ちフラグ
	/// </summary>
	private bool isTapWait;
	
	/// <summary>
	/// タップ待ちフラグが立つまで強制的に待つ時間
	/// </summary>
	private float tapWaitCnt;
	
	/// <summary>
	/// 間違った選択をした回数
	/// </summary>
	private int badVoiceCnt;
	
	// --------------------------------------------------------
	public static EventWindow instance = null;
	private void Awake() {
		// ButtonSkip
		if ( buttonSkip ) {
			// Skip stays hidden until InitializeCut decides from playScene.
			buttonSkip.gameObject.SetActive( false );
		}
		
		// Instance
		if ( instance ) {
			// Keeps a single window: any earlier one is destroyed before this becomes the static
			// instance.
			Destroy( instance.gameObject );
		}
		instance = this;
	}
	
	/// <summary>
	/// インスタンス化
	/// </summary>
	public static EventWindow Instantiate(ePlayScene playScene, UIPanel parentPanel = null) {
		// Without a parent, the panel on the scene's UIRoot is used.
		if (parentPanel == null) {
			var uiRoot = GameObject.FindObjectOfType<UIRoot>();
			parentPanel = uiRoot.GetComponent<UIPanel>();
		}
		// The prefab is loaded from Resources by name, then placed at z -500 on the PopupWindow
		// layer.
		GameObject go = NGUITools.AddChild (parentPanel.gameObject, Resources.Load<GameObject>("EventWindow"));
		go.transform.localPosition = new Vector3(0,0,-500);
		go.layer = LayerMask.NameToLayer("PopupWindow");
		go.SetActive ( true );

		// Taken from the new object, where Awake has already registered it, so playScene is
		// applied to that window.
		instance = go.GetComponent<EventWindow>();

		instance.playScene = playScene;

		return instance;
	}
	
	public void InitializeCamera()
	{
	}
	
	/// <summary>
	/// 演出カット初期化
	/// </summary>
	/// <param name="cutId"></param>
	public void InitializeCut( int cutId )
	{
		this.cutId = cutId;
		// An offset past the last cut ends the event. For example, with 10 cuts, cutId 10 closes
		// the window. cutId is stored first, so it keeps the out-of-range value.
		if ( cutId >= idxResEvent.Length ) {
			Close();
			return;
		}
		buttonSkip.gameObject.SetActive( playScene != ePlayScene.Home );
		
		// 今回表示するイベントの情報をロードしておく
		idxResCut = idxResEvent[cutId];
		
		// ウィンドウの種類決定
		windowType = (eWindowType)idxResCut.windowType;
		
		// 強制左クリック無効時間
		tapWaitCnt = 0.0f;
		
		// Each branch shows only the objects its layout uses and sets tapWaitCnt. Update counts
		// that delay down before setting isTapWait and showing the tap icon.
		switch( windowType ) {
			case eWindowType.Normal: // 通常の演出
				goBlackMask.SetActive( true );
				goWhiteMask.SetActive( false );
				goWindow.SetActive( false );
				goWindowChat.SetActive( false );
				buttonVoice.gameObject.SetActive( false );
				goIconTap.SetActive( false );
				
				// 左寄せでテキストセット
				labelMessage.enabled = true;
				labelMessage.alignment = NGUIText.Alignment.Left;
				// Normal cuts start with one line visible; Update raises maxLineCount to reveal
				// the rest.
				labelMessage.maxLineCount = 1;
				labelMessage.color = Color.white;
				labelMessage.text = idxResCut.text;
				
				// 文字短形ウィンドウ非表示
				labelMessage2.enabled = false;
				labelMessageChat.enabled = false;
				labelMessageName.enabled = false;
				
				// plain
				if (idxResCut.bg == "plain") {
					// A bg of "plain" turns the mask white and the text black. Any other value
					// keeps the black mask with white text.
					goBlackMask.GetComponent<UISprite>().color = Color.white;
					labelMessage.color = Color.black;
				} else {
					goBlackMask.GetComponent<UISprite>().color = Color.black;
				}
				
				tapWaitCnt = 0.0f;
				break;
				
			case eWindowType.TextWindow:  // テキストだけある進行演出
				goBlackMask.SetActive( false );
				goWhiteMask.SetActive( false );
				goWindow.SetActive( true );
				goWindowChat.SetActive( false );
				buttonYes.gameObject.SetActive( false );
				buttonNo.gameObject.SetActive( false );
				buttonVoice.gameObject.SetActive( false );
				goIconTap.SetActive( false );
				
				// 左寄せでテキストを上下に分割してセットする
				labelMessage.enabled = true;
				labelMessage.alignment = NGUIText.Alignment.Left;
				labelMessage.maxLineCount = 0;
				labelMessage.color = Color.black;
				labelMessage.text = idxResCut.text;
				// The cut's text and text2 go to two labels, and the tap is only armed after a
				// one-second delay.
				labelMessage2.enabled = true;
				labelMessage2.alignment = NGUIText.Alignment.Left;
				labelMessage2.text = idxResCut.text2;
				
				// 文字短形ウィンドウ非表示
				labelMessageChat.enabled = false;
				labelMessageName.enabled = false;
				
				// 判定は少し遅らせる
				tapWaitCnt = 1.0f;
				break;
				
			case eWindowType.Voice:  // 一枚絵などの演出
				goBlackMask.SetActive( false );
				goWhiteMask.SetActive( true );
				goWindow.SetActive( false );
				goWindowChat.SetActive( false );
				// With a voice, UpdateVoiceButton arms the tap once the voice ends.
				buttonVoice.gameObject.SetActive( true );
				goIconTap.SetActive( false );
				
				// 真ん中によってテキストセット
				labelMessage.enabled = true;
				labelMessage.alignment = NGUIText.Alignment.Center;
				labelMessage.maxLineCount = 0;
				labelMessage.color = Color.black;
				labelMessage.text = idxResCut.text;
				
				// 文字短形ウィンドウ非表示
				labelMessage2.enabled = false;
				labelMessageChat.enabled = false;
				labelMessageName.enabled = false;
				
				tapWaitCnt = 0.0f;
				break;
				
			case eWindowType.Choice: // 選択式のイベント
				goBlackMask.SetActive( false );
				goWhiteMask.SetActive( false );
				goWindow.SetActive( true );
				goWindowChat.SetActive( false );
				buttonYes.gameObject.SetActive( true );
				buttonNo.gameObject.SetActive( true );
				buttonVoice.gameObject.SetActive( true );
				goIconTap.SetActive( false );
				
				// ボタンを非アクティブにして押せないようにしておく
				buttonYes.isEnabled = false;
				// The voice and both answer buttons start disabled. UpdateVoiceButton enables them
				// only after the voice has finished.
				buttonYes.SetState( UIButtonColor.State.Disabled, true );
				buttonNo.isEnabled = false;
				buttonNo.SetState( UIButtonColor.State.Disabled, true );
				buttonVoice.isEnabled = false;
				buttonVoice.SetState( UIButtonColor.State.Disabled, true );
				
				// 短形テキストはセンター
				labelMessage.enabled = false;
				labelMessage2.enabled = true;
				labelMessage2.alignment = NGUIText.Alignment.Center;
				labelMessage2.text = idxResCut.text;
				
				tapWaitCnt = 0.0f;
				break;
				
			case eWindowType.Chat:   // チャット形式
				goBlackMask.SetActive( false );
				goWhiteMask.SetActive( false );
				goWindow.SetActive( false );
				goWindowChat.SetActive( true );
				buttonYes.gameObject.SetActive( false );
				buttonNo.gameObject.SetActive( false );
				// With no voice, the tap arms after one second; with a voice, it arms when the
				// voice ends.
				if (string.IsNullOrEmpty(idxResCut.voiceName)) {
					buttonVoice.gameObject.SetActive( false );
					tapWaitCnt = 1.0f;
				}
				else {
					buttonVoice.gameObject.SetActive( true );
					tapWaitCnt = 0.0f;
				}
				isTapWait = false;
				goIconTap.SetActive( false );
				
				// ウィンドウセット
				labelMessage.enabled = false;
				labelMessage2.enabled = false;
				// A non-empty text shows the name plate; text2 is always the chat body.
				if (!string.IsNullOrEmpty(idxResCut.text)) {
					goWindowChatName.SetActive( true );
					labelMessageName.enabled = true;
					labelMessageName.text = idxResCut.text;
				} else {
					goWindowChatName.SetActive( false );
					labelMessageName.enabled = false;
					labelMessageName.enabled = false;
				}
				labelMessageChat.enabled = true;
				labelMessageChat.text = idxResCut.text2;
				break;
		}
		
		// BGM
		if ( SingletonMonoBehaviour<BgmPlayer>.Instance.audio.isPlaying && !idxResCut.isBgm ) {
			// BGM is stopped or started only when its playing state differs from the cut's isBgm
			// flag, so consecutive BGM cuts keep the same track running.
			SingletonMonoBehaviour<BgmPlayer>.Instance.Stop();
		}
		else if ( !SingletonMonoBehaviour<BgmPlayer>.Instance.audio.isPlaying && idxResCut.isBgm ) {
			SingletonMonoBehaviour<BgmPlayer>.Instance.Play();
		}
		
		// 少女生成
		if ( !girlSprite ) {
			// Found in the scene once, then cached for later cuts.
			girlSprite = FindObjectOfType<GirlSprite>();
		}
		if ( girlSprite ) {
			// コスチュームが変更された
			if ( girlSprite.costumeId != idxResCut.costumeId ) {
				// A different costumeId destroys the sprite and creates a new one under the same
				// parent.
				GameObject parentObj = girlSprite.transform.parent.gameObject;
				girlSprite.DestroyWithMask();
				girlSprite = GirlSprite.Instantiate( idxResCut.costumeId, parentObj, 0 );
			}
			
			// 立ち絵切り替え
			if ( idxResCut.faceId < 0 ) {
				// A negative faceId hides the girl for this cut.
				girlSprite.gameObject.SetActive( false );
			}
			else {
				girlSprite.gameObject.SetActive( true );
				girlSprite.ChangeFaceType( (GirlSprite.eFaceType)idxResCut.faceId );
			}
		}
		
		timeCnt = 0.0f;
		isTapWait = false;
		// Lines are counted from labelMessage even in layouts that hide it, but Update uses them
		// only for Normal cuts.
		linesText = labelMessage.text.Split('\n'); // 自動改行の数をカウントする
		lineMax = linesText.Length;
		
		// Every cut's tap handler moves to the next cut.
		onTapWindow = InitializeNextCut;
		
		PlayVoice();
		
		this.onClickYesNoDialog = OnClickButtonYesNo;
		
		// フェード
		if (idxResCut.fadeType == (int)eFadeType.FadeIn) {
			// On FadeIn the labels stay hidden until OnFinishedFadeIn shows them. Update also does
			// nothing while the fade runs.
			labelMessage.gameObject.SetActive(false);
			labelMessage2.gameObject.SetActive(false);
			labelMessageChat.gameObject.SetActive(false);
			labelMessageName.gameObject.SetActive(false);
			
			Fade.fadeObject.color = Color.white;
			Fade.fadeObject.StartFadeIn(OnFinishedFadeIn);
		}
	}
	
	private void OnFinishedFadeIn()
	{
		// Turns input back on and shows the labels that were hidden when the fade began.
		SingletonMonoBehaviour<InputMgr>.Instance.SetEnable( true );

		labelMessage.gameObject.SetActive(true);
		labelMessage2.gameObject.SetActive(true);
		labelMessageChat.gameObject.SetActive(true);
		labelMessageName.gameObject.SetActive(true);


		Debug.Log("OnFinishedFadeIn");
	}

	/// <summary>
	/// HOMEプロローグイベント
	/// </summary>
	public void InitializeHomePrologue()
	{
		eventType = eEventType.Prologue;
		
		// idx読み込み
		if (cutId == -1) {
			// cutId stays -1 until the first InitializeCut, so repeated calls do not reload or
			// restart the event.
			LoadIdxRes( "IdxRes/IdxRes_EventPrologue" );
			InitializeCut( 0 );
		}
	}
	
	/// <summary>
	/// HOMEエンディングイベント
	/// </summary>
	public void InitializeHomeEnding()
	{
		eventType = eEventType.Ending;
		
		// idx読み込み
		if (cutId == -1) {
			LoadIdxRes( "IdxRes/IdxRes_EventEnding" );
			InitializeCut( 0 );
		}
	}
	
	/// <summary>
	/// コスチュームイベント
	/// </summary>
	internal void InitializeCostume(TutorialMgr.eFlags flag)
	{
		eventType = eEventType.Costume;
		
		// idx読み込み
		if (cutId == -1) {
			// ((flag-1)+1) equals the flag's own value. For example, a flag of 3 loads
			// IdxRes_EventCos03.
			int no = ((int)flag-1)+1;
			LoadIdxRes( "IdxRes/IdxRes_EventCos" + no.ToString("D2") );
			InitializeCut( 0 );
		}
	}
	
	/// <summary>
	/// 次の演出へ
	/// </summary>
	private void InitializeNextCut()
	{
		// A FadeOut cut blocks input and advances only when the fade finishes, through
		// OnFinishedFadeOut. The ending event plays its white-out sound instead of the button
		// sound. Other cuts advance at once.
		if (idxResCut.fadeType == (int)eFadeType.FadeOut) {
			SingletonMonoBehaviour<InputMgr>.Instance.SetEnable( false );
			Fade.fadeObject.color = Color.white;
			Fade.fadeObject.StartFadeOut(OnFinishedFadeOut);
			
			// SE
			if (eventType == eEventType.Ending)
				SoundDriver.PlaySe((int)IdxResCS.IdxRes_SoundMenu.eID.seEventWhiteOut, true);
			else
				SoundDriver.PlaySe(SoundMgr.eSE.Button);
		} else {
			SoundDriver.PlaySe(SoundMgr.eSE.Button);
			InitializeCut(cutId + idxResCut.nextYes);
		}
	}
	
	private void OnFinishedFadeOut()
	{
		SingletonMonoBehaviour<InputMgr>.Instance.SetEnable( true );
		
		// Uses the same nextYes offset as the path without a fade.
		InitializeCut(cutId + idxResCut.nextYes);
	}
	
	/// <summary>
	/// Idx_Resファイル読み込み
	/// </summary>
	/// <param name="filePath"></param>
	private void LoadIdxRes( string filePath )
	{
		// Each table row's first record becomes one cut, indexed by row.
		var file = new IdxResCS.File<IdxResCS.IdxRes_EventPrologue> ( filePath );
		idxResEvent = new IdxResCS.IdxRes_EventPrologue[file.Count];
		for( int i=0; i<idxResEvent.Length; i++ )
		{
			idxResEvent[i] = file[ i ][ 0 ];
		}
	}
	
	// --------------------------------------------------------
	private void Start() {
		if ( !uiPanel ) {
			uiPanel = GetComponent<UIPanel>();
		}
		// Anchors the panel to its parent with the offsets given here, once the panel is known.
		uiPanel.SetAnchor( uiPanel.parent.gameObject, 0, 100, 0, 0 );
		timeCnt = 0.0f;
	}
	
	// --------------------------------------------------------
	private void Update()
	{
		// Nothing advances or counts down while a fade is running.
		if ( !Fade.fadeObject.isStop ) {

			return;
		}

		// 通常の演出
		if ( windowType == eWindowType.Normal ) {
			
			// メッセージの送り
			if ( labelMessage.maxLineCount <= lineMax ) {
				
				// Every TIME_AUTO_MESSAGE seconds another line is revealed. An empty entry, from
				// two newlines in a row, stops and waits for a tap instead. Once all lines are
				// shown, a half-second delay arms the tap.
				timeCnt += RealTime.deltaTime;
				if ( timeCnt > TIME_AUTO_MESSAGE  ) {
					
					if ( labelMessage.maxLineCount >= lineMax ) {
						// イベント終了
						if ( tapWaitCnt == 0.0f && !isTapWait ) {
							// Set only when no wait is pending, so the end delay is not restarted
							// every frame.
							tapWaitCnt = 0.5f;
						}
						
					} else {
						if ( string.IsNullOrEmpty(linesText[labelMessage.maxLineCount])) {
							// 改行文字が連続してあったらタップ待ちする
							isTapWait = true;
							goIconTap.SetActive( true );
							
						} else {
							// 次の行へ
							timeCnt = 0.0f;
							labelMessage.maxLineCount++;
						}
					}
					
				}
				
				// フェードイン
				float rate = timeCnt/TIME_AUTO_MESSAGE;
				rate = Mathf.Clamp01(rate);
				// The newest line fades in through a color tag whose alpha rises from 0 to 0xff
				// over TIME_AUTO_MESSAGE. For example, at 0.25 of 0.5 seconds, rate 0.5 gives 127
				// and the tag [ffffff7f].
				int num = (int)Mathf.Lerp(0, 0xff, rate);
				string alpha = "[ffffff" + num.ToString("x2") + "]";
				string txt = string.Empty;
				// Rebuilt every frame from linesText, because the tagged result overwrites
				// labelMessage.text.
				for( int i=0; i<labelMessage.maxLineCount; i++ ) {
					if ( i == labelMessage.maxLineCount-1 ) { // フェード最後段
						txt += alpha + linesText[i];
					}
					else {
						txt += linesText[i] + '\n';
					}
				}
				labelMessage.text = txt;
			}
		}
		
		// 強制無効している
		if ( tapWaitCnt > 0.0f ) {
			// Counts down in real time. At zero, the tap is armed and the icon is shown.
			tapWaitCnt -= RealTime.deltaTime;
			if ( tapWaitCnt <= 0.0f ) {
				tapWaitCnt = 0.0f;
				isTapWait = true;
				goIconTap.SetActive(true);
			}
		}
	}

	/// <summary>
	/// ウィンドウをタップした時の処理
	/// </summary>
	private void OnClick()
	{
		// 選択式のOnClickはなにもしない
		if ( windowType == eWindowType.Choice ) {
			// Choice cuts advance only through the Yes/No buttons.
			return;
		}

		if ( isTapWait ) {
			if ( windowType == eWindowType.Normal ) {
				// A Normal cut leaves only once all its lines are shown. Before that, an armed tap
				// resumes past a blank-line pause.
				if (labelMessage.maxLineCount >= lineMax) {
					if (onTapWindow != null) {
						onTapWindow();
					}
				}
				else {
					// タップで演出を進める
					isTapWait = false;
					SoundDriver.PlaySe(SoundMgr.eSE.Button);
					goIconTap.SetActive( false );
					labelMessage.maxLineCount += 1;
					timeCnt = 0.0f;
				}
			}
			else {
				if ( onTapWindow != null ) {
					onTapWindow();
				}
			}
		}
		else {
			
			if ( windowType == eWindowType.Normal ) {
				// With no pending wait, a tap reveals the next line at once instead of waiting for
				// the timer.
				if ( labelMessage.maxLineCount < lineMax ) {
					// パパパ文字演出にすっ飛ばす
					isTapWait = false;
					SoundDriver.PlaySe(SoundMgr.eSE.Button);
					goIconTap.SetActive( false );
					labelMessage.maxLineCount += 1;
					timeCnt = 0.0f;
				}
			}
		}
	}

	public void OnClickButtonYesNo( bool isYes )
	{
		// Offsets are relative to the current cut. For example, at cut 5 with nextYes 1 and nextNo
		// 3, Yes goes to cut 6 and No to cut 8.
		int currentId = this.cutId;
		if ( isYes ) {
			// A Yes resets the wrong-answer count that PlayVoice checks.
			badVoiceCnt = 0;
			currentId += idxResEvent[cutId].nextYes;
			SoundDriver.PlaySe(SoundMgr.eSE.Button);
			
			// Registration for this yes
			if ( playScene == ePlayScene.Home ) {
				// In the Home scene, a Yes also registers the user with the cloud service.
				KiiCloudCall.registUser();
			}
		}
		else {
			badVoiceCnt++;
			currentId += idxResEvent[cutId].nextNo;
		}
		
		InitializeCut( currentId );
	}
	
	/// <summary>
	/// YesNoボタンを押した時の処理
	/// </summary>
	public void OnClickButtonYes()
	{
		// Goes through the delegate, so the handler that InitializeCut set decides the next cut.
		if ( onClickYesNoDialog != null ) {
			onClickYesNoDialog( true );
		}
	}
	
	public void OnClickButtonNo()
	{
		if ( onClickYesNoDialog != null ) {
			onClickYesNoDialog( false );
		}
	}
	
	/// <summary>
	/// ウィンドウ閉じる
	/// </summary>
	public void Close()
	{
		// アニメーション再生
		UITweener tweener = GetComponentInChildren<UITweener>();
		// With a tweener, input is blocked while it plays in reverse, and OnFinishedClose runs
		// when it ends. Without one, the window closes at once.
		if ( tweener ) {
			SingletonMonoBehaviour<InputMgr>.Instance.SetEnable( false );
			tweener.PlayReverse();
			EventDelegate.Set( tweener.onFinished, OnFinishedClose );
		}
		else {
			OnFinishedClose();
		}
	}
	
	public void OnFinishedClose()
	{
		if ( onFinishedEvent != null ) {
			onFinishedEvent( girlSprite );
		}
		Destroy( gameObject );
		// Clears the static reference so that a later Instantiate starts a fresh window.
		instance = null;
	}
	
	public void OnFinishedAlphaAnim()
	{
	}
	
	// --------------------------------------------------------
	/// <summary>
	/// ボイスを再生するボタンをクリックした
	/// </summary>
	public void OnClickVoiceButton()
	{
		PlayVoice();
	}
	
	private void PlayVoice()
	{
		string voiceName = idxResCut.voiceName;
		
		if(!string.IsNullOrEmpty(voiceName)){
			// For this one voice name, an alternate clip plays when badVoiceCnt is a multiple of
			// 3, for example at 0, 3 or 6 wrong answers.
			if (voiceName == "vo_00_event03" && (badVoiceCnt % 3) == 0) {
				voiceName = "vo_00_event03_2";
			}
			SoundDriver.PlayVoice( voiceName );
			// A visible voice button disables itself and the tap wait until the coroutine sees the
			// voice end.
			if ( buttonVoice.gameObject.activeSelf ) { // 表示しているボタンは押せるように
				buttonVoice.isEnabled = false;
				isTapWait = false;
				goIconTap.SetActive( false );
				StartCoroutine( UpdateVoiceButton() );
			}
		}
	}
	
	private IEnumerator UpdateVoiceButton()
	{
		
		// Polls once per frame until the voice stops.
		while( SoundDriver.isPlayingVoice ) {
			yield return null;
		}
		
		// ボイスが終わったらボタン有効
		if ( buttonVoice.gameObject.activeSelf )	buttonVoice.isEnabled = true;
		// Only buttons shown in this layout are enabled. The tap is then armed so the player can
		// continue.
		if ( buttonYes.gameObject.activeSelf )		buttonYes.isEnabled = true;
		if ( buttonNo.gameObject.activeSelf )		buttonNo.isEnabled = true;
		
		// 次の演出へ
		isTapWait = true;
		goIconTap.SetActive( true );
	}

}
