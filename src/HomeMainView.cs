/*
 * Builds the home screen when the scene starts and sends the player down one opening path: the
 * prologue, the ending, a costume story event, or the normal home with tutorials, greeting voice,
 * fever, stamina speed level-up and ads. Event windows and popups report back through the
 * OnFinished callbacks. These chain into further tutorial checks, level-up popups, the ending
 * check and finally the interstitial ad. SetVisibleEventMode hides the footer, status and stamina
 * HUD while an event plays and restores it afterwards. The chosen BGM is applied last, after every
 * branch has had a chance to change it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class HomeMainView : MonoBehaviour {

	[SerializeField] private FooterMgr footerObj;
	[SerializeField] private HomeStatusDisp statusDisp;
	[SerializeField] private HomeGirlObj girlObj;
	[SerializeField] private HomeStaminaObj staminaObj;

	[SerializeField] private UIButton buttonReview;
	[SerializeField] private UIButton buttonOsusume;
	[SerializeField] private HomeFeverGauge feverGauge;

	/// <summary>
	/// Filled by SetVisibleEventMode(true) with the HUD objects it hides; the false call re-enables
	/// whatever this list holds, so it relies on a prior true call.
	/// </summary>
	private List<GameObject> hideObjects;

	private UIPanel uiPanel;

	/// <summary>
	/// Added only when KiiDataMgr.kiiData.ad_popup is set; the later callbacks show it and skip it
	/// while it is null.
	/// </summary>
	private HomeInterstitialAd interstitialObj;


	void Start () {
		Initialize();
	}

	void Initialize()
    {
        SoundDriver.LoadAudioClip("IdxRes_SoundMenu");
                
		// Default track for the plain home screen; branches below overwrite it with bgm_01 for
		// fever or empty it.
		string nextBgm = "bgm_00";

        // バナー表示
        MELTATECUnityPlugins.bannerAD_start();
        
        {// コスチューム着用回数
            MELTATECUnityPlugins.trackEvent("コスチューム", "着用回数", SingletonMonoBehaviour<CostumeMgr>.Instance.idxResCostumes[SingletonMonoBehaviour<CostumeMgr>.Instance.costumeId].costumeName);
		}

		// Popups and event windows are parented to this root UIPanel, so it must be found before
		// any branch below creates one.
		if (!uiPanel) uiPanel = transform.root.GetComponent<UIPanel>();
		
		bool isEventWindow = false;
		bool isStartFever = false;
		// A pending fever trigger takes precedence over every story event; the fever itself starts
		// later in the normal-home path, after the tutorial check.
		if (SingletonMonoBehaviour<StaminaMgr>.Instance.isFeverTrigger) {
			// フィーバーモード強制スタート
			isStartFever = true;
		} else {
			TutorialMgr.eFlags eventFlag = SingletonMonoBehaviour<TutorialMgr>.Instance.GetStartableStoryEvent();
			// HomePrologue selects the prologue, which plays with no BGM on a daytime background.
			if (eventFlag == TutorialMgr.eFlags.HomePrologue) {
				// プロローグ
				nextBgm = string.Empty;
					
				SingletonMonoBehaviour<MenuBGObj>.Instance.SetBG(MenuBGObj.eTimeZone.Daytime);
				girlObj.ChangeCostume(0,1);
			
				EventWindow eventWindow = EventWindow.Instantiate(EventWindow.ePlayScene.Home, uiPanel);
				eventWindow.InitializeHomePrologue();
				// Finishing the prologue marks it done and loads the PreviewHome scene.
				eventWindow.onFinishedEvent = OnFinishedEventPrologue;
									
				isEventWindow = true;
			} else if (eventFlag == TutorialMgr.eFlags.Ending) {
				// エンディング
				EventEndingCheck();
				
				isEventWindow = true;
			} else if (eventFlag != TutorialMgr.eFlags.Null) {
				// コスチューム話を開始
				SetVisibleEventMode(true);
				
				EventWindow eventWindow = EventWindow.Instantiate(EventWindow.ePlayScene.Home, uiPanel);
				eventWindow.InitializeCostume(eventFlag);
				eventWindow.onFinishedEvent = OnFinishedEventCostume;
				
				// The story event's flag is set when the window opens, not when the event
				// finishes.
				SingletonMonoBehaviour<TutorialMgr>.Instance.SetFlag(eventFlag);
				
				isEventWindow = true;
			}
		}
		// Every event path hides the HUD here; the costume branch has already called this once,
		// and this second call replaces hideObjects with an identical list.
		if (isEventWindow) {
			SetVisibleEventMode(true);
		} else {
			// Tutorials, greeting, fever and ads are only considered when no event window opened.
			TutorialMgr.eFlags tutorialState = TutorialCheckFirst();
			
			// Null means no tutorial popup took over the start; the HomeAfterFever and HomeLuck
			// popups also return Null, so greeting and fever still run alongside them.
			if (tutorialState == TutorialMgr.eFlags.Null) {
				// 挨拶
				PlayGreetingVoice();
				
				// フィーバー導入
				if (feverGauge) {
					// Fever only starts here when a gauge is assigned; with no feverGauge the
					// trigger is left as it is.
					if (isStartFever) {
						StartFeverMode();
						nextBgm = "bgm_01";
					} else {
						// Without a trigger, any leftover fever flag is cleared and the gauge
						// hidden, and the review button shows only if StatusMgr allows it.
						SingletonMonoBehaviour<StaminaMgr>.Instance.isFeverMode = false;
						
						feverGauge.gameObject.SetActive(false);
						
						if (buttonReview) {
							buttonReview.gameObject.SetActive(SingletonMonoBehaviour<StatusMgr>.Instance.IsReviewDisp());
						}
					}
				}
			} else if (tutorialState == TutorialMgr.eFlags.CostumeAfterGet) {
				// コスチュームを着てから初フィーバー演出中はBGMも変更中に
				nextBgm = "bgm_01";
			}
			
			// すたみな速度Lvアップ
			if (!isEventWindow && !isStartFever && tutorialState == TutorialMgr.eFlags.Null && SingletonMonoBehaviour<StaminaMgr>.Instance.IsStaminaSpeedLvUp()) {
				// すたみな速度Lvアップ
				SingletonMonoBehaviour<StaminaMgr>.Instance.StaminaSpeedLvUp();
				PopupWindow statusWindow = PopupWindow.Instantiate(PopupWindow.eType.StaminaSpeedLvUp, uiPanel);
				statusWindow.InitializeStaminaSpeedLvUp();
				statusWindow.onFinishedClose = OnFinishedStaminaSpeedLvUp;
			}
			
			// 広告インスタンス(タッチ可能になってから表示)
			if (KiiDataMgr.kiiData.ad_popup) {
				interstitialObj = gameObject.AddComponent<HomeInterstitialAd>();
			}
			
			// OSUSUMEウォール
			buttonOsusume.gameObject.SetActive(KiiDataMgr.kiiData.ad_wall);

			// Only this normal-home path starts the fade-in here.
			Fade.fadeObject.StartFadeIn(null);
		}
		
		// BGM切り替え
		if (string.IsNullOrEmpty(nextBgm)) {
			if (SingletonMonoBehaviour<BgmPlayer>.Instance.audio.isPlaying) {
                SingletonMonoBehaviour<BgmPlayer>.Instance.Stop();
			}
		} else {
			if (SingletonMonoBehaviour<BgmPlayer>.Instance.audio.isPlaying) {
				if (SingletonMonoBehaviour<BgmPlayer>.Instance.audio.clip.name != nextBgm) {
                    SingletonMonoBehaviour<BgmPlayer>.Instance.Play(nextBgm);
				}
			} else {
                SingletonMonoBehaviour<BgmPlayer>.Instance.Play(nextBgm);
			}
		}
	}

	void Update () {
	
	}

	/// <summary>
	/// On true, builds a fresh list of the footer, status and stamina objects, deactivates them and
	/// hides the review and OSUSUME buttons. On false, reactivates the listed objects and sets both
	/// buttons back from StatusMgr.IsReviewDisp and kiiData.ad_wall.
	/// </summary>
	void SetVisibleEventMode(bool isStart) {
		if (isStart) {
			hideObjects = new List<GameObject>();
			hideObjects.Add(footerObj.gameObject);
			hideObjects.Add(statusDisp.gameObject);
			hideObjects.Add(staminaObj.gameObject);
			foreach (GameObject go in hideObjects) {
				go.SetActive(false);
			}
			
			// レビューボタン非表示に
			if (buttonReview) {
				buttonReview.gameObject.SetActive(false);
			}

			// OSUSUMEボタン非表示に
			if (buttonOsusume) {
				buttonOsusume.gameObject.SetActive(false);
			}
		} else {
			foreach (GameObject go in hideObjects) {
				go.SetActive(true);
			}
			
			// レビューボタンは設定通りに
			if (buttonReview) {
				buttonReview.gameObject.SetActive(SingletonMonoBehaviour<StatusMgr>.Instance.IsReviewDisp());
			}

			// OSUSUMEボタンは設定通りに
			if (buttonOsusume) {
				buttonOsusume.gameObject.SetActive(KiiDataMgr.kiiData.ad_wall);
			}
		}
	}

	/// <summary>
	/// Keeps the sprite the event window used, marks the prologue done and the greeting as already
	/// played, then loads the PreviewHome scene.
	/// </summary>
	public void OnFinishedEventPrologue(GirlSprite girlSprite) {
		girlObj.girlSprite = girlSprite;
		
		SingletonMonoBehaviour<TutorialMgr>.Instance.SetFlag(TutorialMgr.eFlags.HomePrologue);
		
		SingletonMonoBehaviour<StaminaMgr>.Instance.isGreetingDone = true;
		
		Application.LoadLevel("PreviewHome");
	}

	/// <summary>
	/// Same hand-off for the ending, which loads PreviewCostume instead.
	/// </summary>
	public void OnFinishedEventEnding(GirlSprite girlSprite) {
		girlObj.girlSprite = girlSprite;
		
		SingletonMonoBehaviour<TutorialMgr>.Instance.SetFlag(TutorialMgr.eFlags.Ending);
		

		Application.LoadLevel("PreviewCostume");
	}

	/// <summary>
	/// Checks the tutorial stages in a fixed order and opens at most one tutorial popup. Returns
	/// HomeFirst or CostumeAfterGet when those popups open; in every other case, including when the
	/// HomeAfterFever or HomeLuck popup opens, it returns Null.
	/// </summary>
	TutorialMgr.eFlags TutorialCheckFirst() {
		TutorialMgr.eFlags returnFlags = TutorialMgr.eFlags.Null;
		
		// The first home tutorial waits until the prologue is finished.
		if (!SingletonMonoBehaviour<TutorialMgr>.Instance.IsFinished(TutorialMgr.eFlags.HomeFirst) && SingletonMonoBehaviour<TutorialMgr>.Instance.IsFinished(TutorialMgr.eFlags.HomePrologue)) {
			// チュートリアル開始
			PopupWindow windowTutorial = PopupWindow.Instantiate(PopupWindow.eType.Tutorial, uiPanel);
			windowTutorial.InitializeTutorial(TutorialMgr.eFlags.HomeFirst);
			
			// ラックをMAXにしておく
			SingletonMonoBehaviour<StaminaMgr>.Instance.FullSupply(false);
			
			returnFlags = TutorialMgr.eFlags.HomeFirst;
		} else if (!SingletonMonoBehaviour<TutorialMgr>.Instance.IsFinished(TutorialMgr.eFlags.CostumeAfterGet)) {
			if (SingletonMonoBehaviour<CostumeMgr>.Instance.costumeNum >= 2) {	// 2着目を獲得したか
				PopupWindow windowTutorial = PopupWindow.Instantiate(PopupWindow.eType.Tutorial, uiPanel);
				windowTutorial.InitializeTutorial(TutorialMgr.eFlags.CostumeAfterGet);
				// Closing this popup starts fever directly, which is why Initialize picks bgm_01
				// for this state.
				windowTutorial.onFinishedClose = StartFeverMode;
								
				returnFlags = TutorialMgr.eFlags.CostumeAfterGet;
			}
		} else if (!SingletonMonoBehaviour<TutorialMgr>.Instance.IsFinished(TutorialMgr.eFlags.HomeAfterFever)) {
			if (SingletonMonoBehaviour<TutorialMgr>.Instance.IsFinished(TutorialMgr.eFlags.Cos01)) {	// 1話が終わったか
				TutorialMgr.eFlags nextflag = TutorialMgr.eFlags.HomeAfterFever;
				// Both fever flags are checked so the popup never opens over a pending or running
				// fever.
				if (!SingletonMonoBehaviour<StaminaMgr>.Instance.isFeverTrigger && !SingletonMonoBehaviour<StaminaMgr>.Instance.isFeverMode) {	// フィーバー中でなければ
					PopupWindow windowTutorial = PopupWindow.Instantiate(PopupWindow.eType.Tutorial, uiPanel);
					windowTutorial.InitializeTutorial(nextflag);
					// Running the check again on close lets the next stage's popup open from here;
					// its return value is ignored.
					windowTutorial.onFinishedClose = () => {
						TutorialCheckFirst();
					};
				}
			}
		} else if (!SingletonMonoBehaviour<TutorialMgr>.Instance.IsFinished(TutorialMgr.eFlags.HomeLuck) && SingletonMonoBehaviour<TutorialMgr>.Instance.IsFinished(TutorialMgr.eFlags.HomeAfterFever)) {
			TutorialMgr.eFlags nextflag = TutorialMgr.eFlags.HomeLuck;
			if (!SingletonMonoBehaviour<StaminaMgr>.Instance.isFeverTrigger && !SingletonMonoBehaviour<StaminaMgr>.Instance.isFeverMode) {	// フィーバー中でなければ
				PopupWindow windowTutorial = PopupWindow.Instantiate(PopupWindow.eType.Tutorial, uiPanel);
				windowTutorial.InitializeTutorial(nextflag);
				windowTutorial.onFinishedClose = () => {
					// Closing the HomeLuck tutorial reveals the supply button and activates the
					// footer's Shop button.
					staminaObj.buttonSupply.gameObject.SetActive(true);
					footerObj.SetActive(FooterMgr.eButtonId.Shop);
				};
			}
		}
		
		return returnFlags;
	}

	/// <summary>
	/// Opens the ending event with costume 0 and returns true when the startable story event is
	/// Ending; otherwise does nothing and returns false.
	/// </summary>
	bool EventEndingCheck() {
		// ガールイベント終了
		if (SingletonMonoBehaviour<TutorialMgr>.Instance.GetStartableStoryEvent() == TutorialMgr.eFlags.Ending) {
			girlObj.ChangeCostume(0,0);
			EventWindow eventWindow = EventWindow.Instantiate(EventWindow.ePlayScene.Home, uiPanel);
			eventWindow.InitializeHomeEnding();
			eventWindow.onFinishedEvent = OnFinishedEventEnding;
			
			return true;
		}
		return false;
	}

	/// <summary>
	/// Does nothing when staminaObj is unassigned. Otherwise slides the stamina panel out, hides
	/// the footer, plays the OSUSUME tween backwards and starts the gauge with
	/// CostumeMgr.feverLimitTime, passing OnFinishedFeverMode as its callback.
	/// </summary>
	void StartFeverMode() {
		if (staminaObj != null) {
			staminaObj.MoveOut();
			footerObj.SetVisible(false);
			
			// OSUSUMEボタンがあれば 移動アニメを再生的な
			if (buttonOsusume && buttonOsusume.gameObject.activeSelf) {
				UITweener tween = buttonOsusume.GetComponent<UITweener>();
				tween.PlayReverse();
			}

			feverGauge.Initialize(SingletonMonoBehaviour<CostumeMgr>.Instance.feverLimitTime, OnFinishedFeverMode);
			
			// Skipped when bgm_01 is already playing, so the track is not restarted.
			if (!SingletonMonoBehaviour<BgmPlayer>.Instance.IsPlaying("bgm_01")) {
				SingletonMonoBehaviour<BgmPlayer>.Instance.Play("bgm_01");
			}
			
			SingletonMonoBehaviour<MenuBGObj>.Instance.InitializeEffect();
		}
	}

	public void OnClickReview() {	// UIButtonのOnClick
		SoundDriver.PlaySe((int)IdxResCS.IdxRes_SoundMenu.eID.ButtonOk, true);
		
		// Androidならアプリページを開く
		EtceteraAndroid.openReviewPageInPlayStore(false);
		
		// レビュー獲得済み
		SingletonMonoBehaviour<StatusMgr>.Instance.isReviewed = true;
		// 保存してレビューボタンを非表示にする
		SaveMgr.Save(false);
		
		buttonReview.gameObject.SetActive(false);
	}

	public void OnClickOsusume() {	// UIButtonのOnClick
		// The click is ignored unless the ad wall is enabled in kiiData.
		if (KiiDataMgr.kiiData.ad_wall) {
			SoundDriver.PlaySe((int)IdxResCS.IdxRes_SoundMenu.eID.ButtonOk, true);
			
			GameFeatCall.GameFeatWallOpen_static();
		}
	}

	/// <summary>
	/// Plays at most one greeting per isGreetingDone flag; the prologue callback sets the same
	/// flag.
	/// </summary>
	void PlayGreetingVoice() {
		if (SingletonMonoBehaviour<StaminaMgr>.Instance.isGreetingDone) {
			return;
		}
		
		// The gap is measured with UtcNow against lastTouchDate, while the hour below uses local
		// time.
		TimeSpan sinceLastTouch = DateTime.UtcNow - SingletonMonoBehaviour<StaminaMgr>.Instance.lastTouchDate;
		
		int voiceId = (int)IdxResCS.IdxRes_SoundMenu.eID.voGreetingMorning;
		// Days counts whole days, so 71 hours gives 2 and keeps the time-of-day greeting, while 72
		// hours gives 3 and picks the long-absence voice.
		if (sinceLastTouch.Days >= 3) {
			// おかえりなさい お兄ちゃん
			voiceId = (int)IdxResCS.IdxRes_SoundMenu.eID.voGreetingAfteralongtime;
		} else {
			int hour = System.DateTime.Now.Hour;
			// Hour ranges: 0–4 midnight, 5–10 morning, 11–17 daytime, 18–23 night; e.g. 10:59 is
			// morning and 11:00 is daytime.
			if (hour < 5) {
				// こんばんわ
				voiceId = (int)IdxResCS.IdxRes_SoundMenu.eID.voGreetingMidnight;
			} else if (hour < 11) {
				// おはよう
				voiceId = (int)IdxResCS.IdxRes_SoundMenu.eID.voGreetingMorning;
			} else if (hour < 18) {
				// こんにちわ
				voiceId = (int)IdxResCS.IdxRes_SoundMenu.eID.voGreetingDaytime;
			} else {
				// こんばんわ
				voiceId = (int)IdxResCS.IdxRes_SoundMenu.eID.voGreetingNight;
			}
		}
		SoundDriver.PlayVoice(voiceId);
		
		SingletonMonoBehaviour<StaminaMgr>.Instance.isGreetingDone = true;
	}

	/// <summary>
	/// Undoes StartFeverMode: clears the fever flag, resets the background effect, returns to
	/// bgm_00 and swaps the gauge back for the stamina panel and footer.
	/// </summary>
	void OnFinishedFeverMode() {
		SingletonMonoBehaviour<StaminaMgr>.Instance.isFeverMode = false;
		SingletonMonoBehaviour<MenuBGObj>.Instance.InitializeEffect();
		
		SingletonMonoBehaviour<BgmPlayer>.Instance.Play("bgm_00");
		
		feverGauge.MoveOut();
		staminaObj.MoveIn();
		footerObj.SetVisible(true);

		// OSUSUMEボタンがあれば 初期位置に戻すアニメを再生
		if (buttonOsusume && buttonOsusume.gameObject.activeSelf) {
			UITweener tween = buttonOsusume.GetComponent<UITweener>();
			tween.PlayForward();
		}
		
		// コスチューム話を開始 1+(0to2)-> 1to3
		TutorialMgr.eFlags eventFlag = SingletonMonoBehaviour<TutorialMgr>.Instance.GetStartableStoryEvent();
		// The sum reduces to costumeId, so with costumeId 2 the story event starts only when the
		// startable flag's integer value is 2; any other flag falls through to the interstitial
		// ad.
		if ((int)eventFlag == 1 + SingletonMonoBehaviour<CostumeMgr>.Instance.costumeId -1) {
			SetVisibleEventMode(true);
			
			EventWindow eventWindow = EventWindow.Instantiate(EventWindow.ePlayScene.Home, uiPanel);
			eventWindow.InitializeCostume(eventFlag);
			eventWindow.onFinishedEvent = OnFinishedEventCostume;
			
			SingletonMonoBehaviour<TutorialMgr>.Instance.SetFlag(eventFlag);
		} else {
			// 広告表示
			if (interstitialObj) {
				interstitialObj.Show();
			}
		}
	}

	/// <summary>
	/// Restores the HUD and keeps the event's sprite. After the fade it re-enables input and runs
	/// the tutorial check; with no tutorial popup it either offers the stamina speed level-up or
	/// shows the interstitial ad.
	/// </summary>
	void OnFinishedEventCostume(GirlSprite girlSprite){
		girlObj.girlSprite = girlSprite;
		SetVisibleEventMode(false);
		
		Fade.fadeObject.StartFadeIn(() => {
			SingletonMonoBehaviour<InputMgr>.Instance.SetEnable(true);
			
			TutorialMgr.eFlags tutorialState = TutorialCheckFirst();
			
			if (tutorialState == TutorialMgr.eFlags.Null) {
				// すたみな速度Lvアップ
				if (SingletonMonoBehaviour<StaminaMgr>.Instance.IsStaminaSpeedLvUp()) {
					// すたみな速度Lvアップ
					SingletonMonoBehaviour<StaminaMgr>.Instance.StaminaSpeedLvUp();
					PopupWindow statusWindow = PopupWindow.Instantiate(PopupWindow.eType.StaminaSpeedLvUp, uiPanel);
					statusWindow.InitializeStaminaSpeedLvUp();
					statusWindow.onFinishedClose = OnFinishedStaminaSpeedLvUp;
				} else {
					// 広告表示
					if (interstitialObj) {
						interstitialObj.Show();
					}
				}
			}
		});
	}
	
	/// <summary>
	/// Last link after the level-up popup closes: opens the ending with the HUD hidden if it is
	/// startable, otherwise shows the interstitial ad.
	/// </summary>
	void OnFinishedStaminaSpeedLvUp() {
		if (EventEndingCheck()) {
			// ガールイベント終了
			SetVisibleEventMode(true);
		} else {
			// 広告表示
			if (interstitialObj) {
				interstitialObj.Show();
			}
		}
	}
}
