/*
 * Runs the costume challenge scene as a state machine: Update switches on proc, and callbacks from
 * tweens, popups, the timer, fades and the hole animation move proc to the next step. The path is
 * fade-in, zoom, an optional tutorial, tap-to-start, a hint display, and then the input phase,
 * where the cursor gauge follows the distance to the nearest point. Each finished hole animation
 * reads the hole count from CostumeMgr; reaching the maximum plays the costume-get sequence and
 * returns to another scene. Running out of time leads through time-up and continue popups, and the
 * pause popup offers a paid hint or giving up. popupWindow is shared by all these flows, and the
 * waiting states poll PopupWindow.instance until it turns falsy, which counts as closed.
 */
using System.Collections;
using System.IO;
using UnityEngine;

//! CostumeGetMainのプロシージャ
/*! CostumeGetMain.Update()で実行するプロシージャを定義
 */
public class CostumeGetMain : MonoBehaviour
{
  /// <summary>
  /// Several states (ZoomIn, HintDisp, PeepHoleOpen, CosGetAnim, WaitSelectContinue, EndTouchWait)
  /// do nothing in Update and are left only when a callback assigns proc.
  /// </summary>
  private enum eProc {
    Init,
    WaitFade,
    ZoomIn,
    ZoomInEnd,
    Tutorial,
    TutorialEnd,
    TapToStart,
    HintDisp,
    PeepHoleInput,
    PeepHoleOpen,
    CosGetAnim,
    WaitCosGetAnim,
    PopupWindow,
    WaitTimeupPop,
    WaitTimeup,
    WaitSelectContinue,
    EndTouchWait,
    // 終了
    End
  };

  [SerializeField]
  private ValkyrieObj valkyrieObj;
  [SerializeField]
  private CostumeGetWeekpointLoader stageLoader;
  [SerializeField]
  private CostumeGetWeekPointList weekPointList;
  [SerializeField]
  private CostumeGetCursorObj cursorObj;
  [SerializeField]
  private CostumeGetCorrectNumbers correctNumbers;
  [SerializeField]
  private CostumeGetTimer timerObj;

  /// <summary>
  /// Holds the popup opened last; the polling states overwrite it from PopupWindow.instance, so it
  /// can refer to a popup opened by another method.
  /// </summary>
  private PopupWindow popupWindow;

  [SerializeField]
  private UIPanel uiPanel;

  [SerializeField]
  private UIButton buttonPause;
  [SerializeField]
  private UIButton buttonShare;

  [SerializeField]
  private HomeStatusDisp statusDisp;

  [SerializeField]
  private CostumeGetSnapshotList snapShotList;
  const float OFSET_Y = -100.0f;

  [SerializeField]
  private GameObject goCongratulation;

  /// <summary>
  /// Set once from CostumeMgr.costumeIdAct in Initialize and used as the index into CostumeMgr's
  /// costume arrays throughout.
  /// </summary>
  private int costumeId;

  /// <summary>
  /// Holds the number of holes found, copied from holeNum after each hole animation; it also
  /// chooses the return scene and the remaining count offered after a continue.
  /// </summary>
  private int correctNum = 0;

  public bool debugMode = false;
  private eProc proc;
  /// <summary>
  /// Only element 1 is used, first as the costume label and later as "ヒント" or "コンティニュー", which
  /// OpenGotoShopWindow reuses when it tracks that the shop was opened.
  /// </summary>
  string[] trackArgs = new string[3];

  // Use this for initialization
  void Start() {
    // Initialize has to run before the first Update, because the Init state reads costumeId.
    Initialize();
    proc = eProc.Init;
  }

  // Update is called once per frame
  void Update() {

    switch (proc) {
    case eProc.Init:
      // ボタンを隠す
      buttonPause.gameObject.SetActive(false);
      buttonShare.gameObject.SetActive(false);
      // ゲージ非表示
      cursorObj.gameObject.SetActive(false);
      // 中腰位置に
      valkyrieObj.SetPositionForDetailView();
      trackArgs[1] = SingletonMonoBehaviour<CostumeMgr>.Instance.idxResCostumes[costumeId].costumeName;
      // A costume already acquired is tracked as a harder retry, so the label becomes the costume
      // name followed by "_Hard".
      if (SingletonMonoBehaviour<CostumeMgr>.Instance.costumeDatas[costumeId].isAcquired) {
        trackArgs[1] += "_Hard";
      }
      MELTATECUnityPlugins.trackEvent("チャレンジ", trackArgs[1], "開始");
      // フェード開始
      Fade.fadeObject.StartFadeIn();
      proc = eProc.WaitFade;
      break;
    case eProc.WaitFade:
      // Polls the fade each frame; once the zoom tween is started, ZoomIn idles until
      // OnFinishedZoomIn sets ZoomInEnd.
      if(Fade.fadeObject.isEndFadeIn) {
        TweenScale tween = valkyrieObj.StartZoomIn();
        tween.SetOnFinished(OnFinishedZoomIn);
        proc = eProc.ZoomIn;
      }
      break;
    case eProc.ZoomIn:
      break;
    case eProc.ZoomInEnd:
      // The tutorial popup appears only until its flag reports finished; otherwise the flow goes
      // straight to tap-to-start.
      if (!SingletonMonoBehaviour<TutorialMgr>.Instance.IsFinished(TutorialMgr.eFlags.CostumeGetFirst)) {
        popupWindow = PopupWindow.Instantiate(PopupWindow.eType.Tutorial, uiPanel);
        popupWindow.InitializeTutorial(TutorialMgr.eFlags.CostumeGetFirst);

        proc = eProc.Tutorial;
      }
      else {
        proc = eProc.TutorialEnd;
      }
      break;
    case eProc.Tutorial:
      // The state stays here while a popup instance exists and moves on the first frame after it
      // has closed.
      popupWindow = PopupWindow.instance;
      if (!popupWindow) {
        proc = eProc.TutorialEnd;
      }
      break;
    case eProc.TutorialEnd:
      // タップしてスタート演出
      popupWindow = PopupWindow.Instantiate(PopupWindow.eType.TapToStart, uiPanel);
      // The first start passes the full correctNumMax, while OnFisnishedSelectContinue2 passes
      // true and only the remaining count.
      popupWindow.InitializeTapToStart(
        false,
        SingletonMonoBehaviour<CostumeMgr>.Instance.correctNumMax,
        SingletonMonoBehaviour<CostumeMgr>.Instance.limitTime
      );

      proc = eProc.TapToStart;
      break;
    case eProc.TapToStart:
      popupWindow = PopupWindow.instance;
      // After tap-to-start closes, the hints are shown with true, so the list plays its start
      // effect when it closes; OnFinishedHintDisp then opens input.
      if (!popupWindow) {
        // スタート演出
        SingletonMonoBehaviour<SSEffectMgr>.Instance.Stop(SSEffectMgr.eEffectId.TapStart);
        SoundDriver.PlayVoice(SoundData.VoiceLabel.Start);
        snapShotList.StartDisp(OnFinishedHintDisp, true);
        statusDisp.gameObject.SetActive(false);
        proc = eProc.HintDisp;
      }
      break;
    case eProc.HintDisp:
      break;
    case eProc.PeepHoleInput:
      // An inactive cursor object ends input: the buttons are disabled and PeepHoleOpen idles
      // until a callback such as OnFinishedHoleAnim changes proc.
      if (!cursorObj.gameObject.activeSelf) {
        buttonPause.isEnabled = false;
        buttonShare.isEnabled = false;
        proc = eProc.PeepHoleOpen;
      }
      else {
        // While the cursor is active, the gauge animation is fed the distance to the nearest point
        // on every frame.
        float distance = valkyrieObj.GetDistanceNearestPoint();
        cursorObj.UpdateAnimation(distance);
      }
      break;
    case eProc.PeepHoleOpen:
      break;
    case eProc.CosGetAnim:
      break;
    case eProc.WaitCosGetAnim:
      // Waits for the congratulation voice started in OnFinishedCosGetAnimFadeIn to end. In normal
      // mode the new-costume popup is shown and closing it leaves the scene; in hard fever mode
      // the scene is left at once.
      if (!SoundDriver.isPlayingVoice) {
        // コスチュームかっとっき（パーフェクト演出再生済み確認）
        if (!SingletonMonoBehaviour<StaminaMgr>.Instance.isFeverModeHard) {
          popupWindow = PopupWindow.Instantiate(PopupWindow.eType.NewCostume, uiPanel);
          popupWindow.InitializeNewCostume(costumeId);
          popupWindow.onFinishedClose = BackToCostumeSelect;
          // Loopをstopします。
          SingletonMonoBehaviour<SSEffectMgr>.Instance.Stop(SSEffectMgr.eEffectId.CosMaster);
          proc = eProc.PopupWindow;
        }
        else {
          BackToCostumeSelect();
        }
      }
      break;
    case eProc.PopupWindow:
      // This state also serves the pause and share flows. Once no popup remains, the buttons are
      // shown again and proc parks in EndTouchWait unless a callback has already moved it.
      popupWindow = PopupWindow.instance;
      if (!popupWindow) {
        buttonPause.gameObject.SetActive(true);
        buttonShare.gameObject.SetActive(true);
        proc = eProc.EndTouchWait;
      }
      break;
    case eProc.WaitTimeupPop:
      // 不正解穴Animation
      if (cursorObj.gameObject.activeSelf
      && !valkyrieObj.isAnimationHole) {
        popupWindow = PopupWindow.Instantiate(PopupWindow.eType.Timeup, uiPanel);
        popupWindow.InitializeTimeup();
        popupWindow.onFinishedClose = OnClosedTimeUp;
        timerObj.enabled = false;
        cursorObj.gameObject.SetActive(false);
        cursorObj.enabled = false;
        buttonPause.gameObject.SetActive(false);
        buttonShare.gameObject.SetActive(false);

        proc = eProc.WaitTimeup;
      }
      break;
    case eProc.WaitTimeup:
      // OnClosedTimeUp, as the popup's close callback, also sets WaitSelectContinue, so this poll
      // only confirms that state.
      popupWindow = PopupWindow.instance;
      if (!popupWindow) {
        proc = eProc.WaitSelectContinue;
      }
      break;
    case eProc.WaitSelectContinue:
      break;
    case eProc.EndTouchWait:
      break;
    }
  }
  //! 初期化
  /*!
   */
  void Initialize() {
    SoundDriver.LoadAudioClip("IdxRes_SoundCosGet");
    SingletonMonoBehaviour<BgmPlayer>.Instance.Play("bgm_01");

    // costumeId must be read before holeNum is reset and the stage data is loaded, since both
    // index by it.
    costumeId = SingletonMonoBehaviour<CostumeMgr>.Instance.costumeIdAct;

    // ゲージを0にする
    SingletonMonoBehaviour<CostumeMgr>.Instance.costumeDatas[costumeId].holeNum = 0;

    // ステージデータ読み込み
    CostumeGetStageData stageData = stageLoader.LoadStageData(costumeId);

    // ヒーローObjに演出終了通知
    valkyrieObj.onFinishedHoleAnim = OnFinishedHoleAnim;

    // The timer is prepared but left disabled, so no time runs until OnFinishedHintDisp enables
    // it.
    timerObj.SetLimitTime(SingletonMonoBehaviour<CostumeMgr>.Instance.limitTime);
    timerObj.onTimeUp = OnTimeUp;
    timerObj.enabled = false;

    // 正解数の初期化
    correctNum = 0;
    correctNumbers.UpdateDisp(0);
  }
  //! ズーム終了
  /*! ズーム終了した際にコールされます。
   */
  void OnFinishedZoomIn() {
    proc = eProc.ZoomInEnd;
  }
  /// <summary>
  /// Called when the snapshot list closes, both on the first start and after a paid hint; it turns
  /// the timer, the gauge and both buttons on and returns to input.
  /// </summary>
  void OnFinishedHintDisp() {
    SoundDriver.PlayVoice(SoundData.VoiceLabel.TutorialEnd);
    // タイマー
    timerObj.enabled = true;
    // ゲージ
    cursorObj.gameObject.SetActive(true);
    cursorObj.enabled = true;
    // ボタン
    buttonPause.gameObject.SetActive(true);
    buttonShare.gameObject.SetActive(true);
    buttonPause.isEnabled = true;
    buttonShare.isEnabled = true;
    proc = eProc.PeepHoleInput;
  }

  //! 穴開け演出後にコールされます。 */
  public void OnFinishedHoleAnim() {
    
    // The count comes from CostumeMgr rather than from a counter of its own; for example, with
    // numMax 5, a holeNum of 5 starts the costume-get sequence.
    this.correctNum = SingletonMonoBehaviour<CostumeMgr>.Instance.costumeDatas[costumeId].holeNum;
    correctNumbers.UpdateDisp(this.correctNum);

    // 正解数がMAXに達したら終了
    if (this.correctNum >= correctNumbers.numMax) {
      timerObj.enabled = false;
      cursorObj.enabled = false;
      valkyrieObj.PlayGetCostume(OnFinishedCosGetAnim);
      buttonPause.gameObject.SetActive(false);
      buttonShare.gameObject.SetActive(false);
      proc = eProc.CosGetAnim;
    }
    else if(proc == eProc.WaitTimeupPop) {
      cursorObj.gameObject.SetActive(true);
      cursorObj.enabled = false;
    }
    else {
      // 正解回数がMaxじゃなかったら演出終了後
      buttonPause.isEnabled = true;
      buttonShare.isEnabled = true;
      cursorObj.gameObject.SetActive(true);
      cursorObj.enabled = true;

      proc = eProc.PeepHoleInput;
    }
  }
  //! コスチューム獲得演出終了後にコールされます。
  public void OnFinishedCosGetAnim() {
    // Starts the chain: a 1.5 s white fade-out, then OnFinishedCosGetAnimFadeOut swaps the
    // costume, then a 1.5 s white fade-in, then OnFinishedCosGetAnimFadeIn moves to
    // WaitCosGetAnim.
    SoundDriver.PlaySe(SoundData.SeLabel.Finish,true);
    // 白いフェードアウト
    Fade.fadeObject.color = Color.white;
    Fade.fadeObject.fadeSeconds = 1.5f;
    Fade.fadeObject.StartFadeOut(OnFinishedCosGetAnimFadeOut);
  }
  //! 白フェードアウト終了後にコールされます。
  void OnFinishedCosGetAnimFadeOut() {
    // コスチューム差し替え
    valkyrieObj.ChangeCostume(costumeId,0);
    valkyrieObj.SetPositionForDetailView();

    // Hides the weak-point list so it does not stay over the new costume.
    weekPointList.gameObject.SetActive(false);

    // 白いフェードイン
    Fade.fadeObject.color = Color.white;
    Fade.fadeObject.fadeSeconds = 1.5f;
    Fade.fadeObject.StartFadeIn(OnFinishedCosGetAnimFadeIn);

  }
  //! 白フェードイン終了後にコールされます。
  void OnFinishedCosGetAnimFadeIn() {
    SoundDriver.PlayVoice(SoundData.VoiceLabel.Cossytoku); // おめでとう
    // Hard fever mode picks the CosMaster2 effect and otherwise CosMaster1; WaitCosGetAnim later
    // stops CosMaster only in normal mode.
    SingletonMonoBehaviour<SSEffectMgr>.Instance.Play(SingletonMonoBehaviour<StaminaMgr>.Instance.isFeverModeHard?SSEffectMgr.eEffectId.CosMaster2:SSEffectMgr.eEffectId.CosMaster1,1);
    proc = eProc.WaitCosGetAnim;
  }
  //! バックボタンクリック
  public void OnClickBackButton() {
    // タイマーを一時止める
    timerObj.enabled = false;

    // Pauses the timer and opens the pause popup, whose hint choice calls OnSelectedButtonHint and
    // whose yes/no result goes to OnSelectedBackButtonYesNo.
    popupWindow = PopupWindow.Instantiate(PopupWindow.eType.Pause, uiPanel);
    popupWindow.InitializePause(OnSelectedButtonHint);
    popupWindow.onClickYesNoDialog = OnSelectedBackButtonYesNo;
    statusDisp.SetDepthOnPopupWindow(popupWindow);

    proc = eProc.PopupWindow;
  }
  //! バックボタンクリック後のYesNo結果が送られてきます。
  public void OnSelectedBackButtonYesNo(bool isYes) {
    
    if (isYes) {
      // ポップアップを閉じる
      PopupWindow.instance.onFinishedClose
        = () => {
          // 時間切れポップアップを開く
          popupWindow = PopupWindow.Instantiate(PopupWindow.eType.Timeup, uiPanel);
          popupWindow.InitializeGiveUp();
          popupWindow.onFinishedClose = BackToCostumeSelect;
          timerObj.enabled = false;
          cursorObj.gameObject.SetActive(false);
          cursorObj.enabled = false;
          buttonPause.gameObject.SetActive(false);
          buttonShare.gameObject.SetActive(false);

          proc = eProc.End;
      };
    }
    else {
      // タイマー再開
      timerObj.enabled = true;
      proc = eProc.PeepHoleInput;
    }

    // The status display is hidden on both answers.
    statusDisp.gameObject.SetActive(false);
  }
  public void OnSelectedButtonHint() {
    SoundDriver.PlaySe(SoundData.SeLabel.Decide, true);

    // ラックがたりているか
    if (SingletonMonoBehaviour<StatusMgr>.Instance.luckNum >= SingletonMonoBehaviour<CostumeMgr>.Instance.priceHint) {
      // 支払い
      SingletonMonoBehaviour<StatusMgr>.Instance.luckNum -= SingletonMonoBehaviour<CostumeMgr>.Instance.priceHint;
      SaveMgr.Save(false);

      //ポップアップ終わったら、ヒント表示
      popupWindow.onFinishedClose = StartHint;
      // ポップアップ 閉じる
      popupWindow.Close();

      MELTATECUnityPlugins.trackEvent("ラック消費", "ヒント", SingletonMonoBehaviour<CostumeMgr>.Instance.idxResCostumes[costumeId].costumeName);
    }
    else {
      // ラック足りていない
      popupWindow = PopupWindow.instance;
      if (popupWindow) {
        popupWindow.onFinishedClose = () => OpenGotoShopWindow(OnClickBackButton, OnClickBackButton);
        popupWindow.Close();
      }
      else {
        OpenGotoShopWindow(OnClickBackButton, OnClickBackButton);
      }

      trackArgs[1] = "ヒント";
      MELTATECUnityPlugins.trackEvent("ラック購入", trackArgs[1], "ショップへ表示");
    }
  }
  void StartHint() {  
    // Passing false shows the hints again without the start effect; OnFinishedHintDisp then
    // restarts the timer and input.
    snapShotList.StartDisp(OnFinishedHintDisp,false);
    statusDisp.gameObject.SetActive(false);
    proc = eProc.HintDisp;
  }
  /// <summary>
  /// The shop prompt is created with no parent panel. Yes opens the purchase view and at once calls
  /// onClosedShop; no calls onCancelShop.
  /// </summary>
  private void OpenGotoShopWindow(System.Action onClosedShop, System.Action onCancelShop) {
    popupWindow = PopupWindow.Instantiate(PopupWindow.eType.GotoShop, null);
    popupWindow.InitializeGotoShop(
      (bool isYes) => {
        if (isYes) {
          Debug.Log("ショップへ");
          GameMgr.appCCloud.Purchase.OpenPurchaseView();
          onClosedShop();
          MELTATECUnityPlugins.trackEvent("ラック購入", trackArgs[1], "ショップを開いた");
        }
        else {
          onCancelShop();
        }
      }
    );
  }
  //! シェアボタンクリック
  public void OnClickShareButton() {
    SoundDriver.PlaySe(SoundData.SeLabel.Decide, true);
    Debug.Log("シェアボタン");

    // 前のスクリーンショットを消す。
    File.Delete(PopupWindow.GetScreenshotPath());
    // スクリーンショットをとる。
    Application.CaptureScreenshot("screenshot.png");
    string path = PopupWindow.GetScreenshotPath();
    // CapturScreenshotは一フレーム後に残されるので、撮影できてない場合が発生する。

    // タイマーを一時止める
    timerObj.enabled = false;

    proc = eProc.PopupWindow;

    // 操作不能状態に
    SingletonMonoBehaviour<InputMgr>.Instance.SetEnable(false);
  }

  public void OnClickShareButtonAnimFinished() {
    Debug.Log("Twitter login ");
    // If login does not succeed at once, the handlers are subscribed; each handler removes both
    // subscriptions, so a later share does not add them twice.
    bool result = SendTwitter.instance.login();

    if (result) {
      StartCoroutine(OpenTwitterWindow());
    }
    else {
      TwitterManager.loginSucceededEvent += loginSucceeded;
      TwitterManager.loginFailedEvent += loginFailedEvent;
    }
  }

  void loginSucceeded(string username) {
    Debug.Log("Successfully logged in to Twitter: " + username);
    StartCoroutine(OpenTwitterWindow());

    TwitterManager.loginSucceededEvent -= loginSucceeded;
    TwitterManager.loginFailedEvent -= loginFailedEvent;
  }

  void loginFailedEvent(string error) {
    Debug.Log("twitter loginFailedEvent: " + error);
    TwitterManager.loginSucceededEvent -= loginSucceeded;
    TwitterManager.loginFailedEvent -= loginFailedEvent;

    // A failed login still resumes the game through the same path as a finished tweet.
    OnFinishedTweet();
  }

  IEnumerator OpenTwitterWindow() {
    // Waits for the end of the frame, then polls each frame until the screenshot file exists and
    // waits 0.5 s more before filling the tweet popup.
    yield return new WaitForEndOfFrame();
    // ツイート本文
    string text = "ただいまコスプレ「" + SingletonMonoBehaviour<CostumeMgr>.Instance.idxResCostumes[costumeId].costumeName + "」にチャレンジ中！\n";
    PopupWindow popupWindow = PopupWindow.Instantiate(PopupWindow.eType.Tweet, uiPanel);
    string path = PopupWindow.GetScreenshotPath();
    while(!File.Exists(path)) {
      yield return null;
    }
    yield return new WaitForSeconds(0.5f);
    popupWindow.InitializeTweet(text);
    popupWindow.onFinishedClose = OnFinishedTweet;

    // 操作可能状態に
    SingletonMonoBehaviour<InputMgr>.Instance.SetEnable(true);
  }

  /// <summary>
  /// Runs when the tweet popup closes or login fails; it restores input, restarts the timer and
  /// returns to input.
  /// </summary>
  public void OnFinishedTweet() {

    MELTATECUnityPlugins.trackEvent("拡散", "チャレンジ", SingletonMonoBehaviour<CostumeMgr>.Instance.idxResCostumes[costumeId].costumeName);

    // 操作可能状態に
    SingletonMonoBehaviour<InputMgr>.Instance.SetEnable(true);

    // タイマーを再開
    timerObj.enabled = true;
    proc = eProc.PeepHoleInput;
  }
  /// <summary>
  /// Called from the timer's UpdateDisp when no time remains; disabling the timer stops it from
  /// firing again on later frames.
  /// </summary>
  public void OnTimeUp() {
    SoundDriver.PlaySe(SoundData.SeLabel.Over, true);
    timerObj.enabled = false;
    cursorObj.enabled = false;
    // 時間切れPopupの所に処理を回しているが
    // 穴あけAnimが終わっていないと穴あけAnimが終わったときに時間切れPopupが再表示されてしまう
    proc = eProc.WaitTimeupPop;
  }
  /// <summary>
  /// Opens the first continue prompt, reached after the time-up popup closes or when a paid
  /// continue is cancelled at the shop.
  /// </summary>
  public void OnClosedTimeUp() {
    // 課金コンテニューポップアップ
    popupWindow = PopupWindow.Instantiate(PopupWindow.eType.Continue, uiPanel);
    popupWindow.InitializeContinue();
    popupWindow.onClickYesNoDialog = OnSelectedContinueYesNo;
    statusDisp.SetDepthOnPopupWindow(popupWindow);

    // ゲージ停止
    timerObj.enabled = false;

    proc = eProc.WaitSelectContinue;
  }

  //! コンティニュー確認中のYesNo選択通知
  public void OnSelectedContinueYesNo(bool isYes) {
    if (isYes) {
      //ポップアップ終わったら、コンテニュー２表示
      popupWindow.onFinishedClose = OnFisnishedSelectContinue;
      SoundDriver.PlayVoice(SoundData.VoiceLabel.Continue);
    }
    else {
      //ポップアップ終わったら、終了
      popupWindow.onFinishedClose = BackToCostumeSelect;
      SoundDriver.PlayVoice(SoundData.VoiceLabel.Retire);
    }
    // ポップアップ 閉じる
    popupWindow.Close();
  }
  //! コンテニュー１表示終了
  public void OnFisnishedSelectContinue() {
    popupWindow = PopupWindow.Instantiate(PopupWindow.eType.Continue2, uiPanel);
    popupWindow.InitializeContinue2();
    popupWindow.onClickYesNoDialog = OnSelectedContinue2YesNo;
  }
  //! コンテニュー２確認中のYesNo選択通知
  public void OnSelectedContinue2YesNo(bool isYes) {
    if (isYes) {
      // A continue costs priceContinue luck. If luck is short, closing leads to the shop, where
      // yes returns to the second prompt and no returns to the first.
      int luck = SingletonMonoBehaviour<CostumeMgr>.Instance.priceContinue;
      // ラックがたりているか
      if (SingletonMonoBehaviour<StatusMgr>.Instance.luckNum >= luck) {
        // 支払い
        SingletonMonoBehaviour<StatusMgr>.Instance.luckNum -= luck;
        SaveMgr.Save(false);

        //ポップアップ終わったら、ゲージ再開
        popupWindow.onFinishedClose = OnFisnishedSelectContinue2;

        MELTATECUnityPlugins.trackEvent("ラック消費", "コンティニュー", SingletonMonoBehaviour<CostumeMgr>.Instance.idxResCostumes[costumeId].costumeName);
      }
      else {
        // ラック足りていない
        popupWindow = PopupWindow.instance;
        if (popupWindow) {
          popupWindow.onFinishedClose = () => OpenGotoShopWindow(OnFisnishedSelectContinue, OnClosedTimeUp);
          popupWindow.Close();
        }
        else {
          OpenGotoShopWindow(OnFisnishedSelectContinue, OnClosedTimeUp);
        }

        trackArgs[1] = "コンティニュー";
        MELTATECUnityPlugins.trackEvent("ラック購入", trackArgs[1], "ショップへ表示");
      }
    }
    else {
      //ポップアップ終わったら、今まで通りの時間切れポップアップ再度表示
      popupWindow.onFinishedClose = OnClosedTimeUp;
    }
  }
  //! コンテニュー２表示後処理
  public void OnFisnishedSelectContinue2() {
    // リセット
    timerObj.Reset();
    timerObj.enabled = false;
    // お試し演出
    popupWindow = PopupWindow.Instantiate(PopupWindow.eType.TapToStart, uiPanel);
    popupWindow.InitializeTapToStart(
      true,
      SingletonMonoBehaviour<CostumeMgr>.Instance.correctNumMax - correctNum,
      SingletonMonoBehaviour<CostumeMgr>.Instance.limitTime);

    proc = eProc.TapToStart;
  }
  //! 終了ボタンクリック処理
  public void BackToCostumeSelect() {
    // ボタンを隠す。
    buttonPause.gameObject.SetActive(false);
    buttonShare.gameObject.SetActive(false);

    // Clears the costume override flag, sets End and disables input before the fade-out, so
    // nothing reacts during the change of scene.
    ValkyrieObj.isOverrideCostumeIdAct = false;

    proc = eProc.End;

    SingletonMonoBehaviour<InputMgr>.Instance.SetEnable(false);
    // 正解数がMAXに達したらチェンレンジ終了
    if (this.correctNum >= correctNumbers.numMax) {
      // 戻る場所がマップになっている
      Fade.fadeObject.StartFadeOut(() => Application.LoadLevel("PreviewHome"));
    }
    else {
      // まだやってない場合、前の画面
      Fade.fadeObject.StartFadeOut(() => Application.LoadLevel("PreviewCostume"));
    }
  }
}
