/*
 * Displays stamina as a bar plus the hours and minutes until full, and runs the supply flow.
 * Update polls StaminaMgr's timer and redraws when it reports added hearts. Any code can set the
 * static isUpdateFrame to get one redraw in LateUpdate. A supply click captures a screenshot and
 * waits for the file. It then opens either the supply tutorial, which repeats the click on close,
 * or the supply popup, whose callbacks refill stamina by luck or by sharing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HomeStaminaObj : MonoBehaviour {

	[SerializeField] private UIProgressBar uiBar;
	[SerializeField] private NumberSprites numberHour;		// ラック回復時間までの時
	[SerializeField] private NumberSprites numberMinutes;		// 	 〃	         分
	[SerializeField] private UIButton buttonMaxUp;			// ラック上限UPボタン
	public UIButton buttonSupply;							// 補給ボタン
	[SerializeField] private HomeDokidokiHeartList dokidokiHeartList;

	/// <summary>
	/// Static, so one flag is shared by every instance; ManualUpdate clears it.
	/// </summary>
	public static bool isUpdateFrame = false;
    private bool isInitialized = false;

	/// <summary>
	/// On resume after the first Initialize, runs it again so StaminaMgr's timer is woken and the
	/// display refreshed.
	/// </summary>
	public void OnApplicationPause(bool isPaused) {
        if (!isPaused && isInitialized)
        {
		    Initialize();
        }
	}

	public void Initialize() {
		SingletonMonoBehaviour<StaminaMgr>.Instance.WakeTimer();
		
        if (dokidokiHeartList != null)
        {
    		dokidokiHeartList.Initialize();
        }

		ManualUpdate();
        
        // The button stays hidden until the HomeStaminaSuply tutorial is finished; HomeMainView
        // reveals it when the HomeLuck tutorial closes.
        if (!SingletonMonoBehaviour<TutorialMgr>.Instance.IsFinished(TutorialMgr.eFlags.HomeStaminaSuply)) {
			buttonSupply.gameObject.SetActive(false);
		}

        isInitialized = true;
	}

	void Update() {
		int addHeartNum = SingletonMonoBehaviour<StaminaMgr>.Instance.UpdateTimer();
		// A negative count means no change; zero or more plays the heart animation and redraws.
		if (addHeartNum >= 0) {
			dokidokiHeartList.Appear(addHeartNum);
			ManualUpdate();
		}
	}

	void LateUpdate() {	//UI描画の遅延に使用
		if (isUpdateFrame) {
			ManualUpdate();
		}
	}

	public void ManualUpdate() {
		isUpdateFrame = false;

		int staminaNum = SingletonMonoBehaviour<StaminaMgr>.Instance.staminaNum;
		int staminaNumMax = SingletonMonoBehaviour<StaminaMgr>.Instance.staminaNumMax;
		
		// 回復時刻更新
		long secondsToMax = SingletonMonoBehaviour<StaminaMgr>.Instance.GetSecondsUntilMax();
		// Both parts come from the same second count, e.g. 5400 seconds gives 5400/3600 = 1 hour
		// and 5400/60 = 90, 90 % 60 = 30 minutes.
		int toMaxH = (int)secondsToMax / 3600 % 60;
		int toMaxM = (int)secondsToMax / 60 % 60;
		numberHour.SetNumber(toMaxH);
		numberMinutes.SetNumber(toMaxM);
		
		// 補給ボタン切り替え
		buttonSupply.isEnabled = SingletonMonoBehaviour<StaminaMgr>.Instance.GetSecondsUntilMax() > 0;
		
		// バー
		uiBar.value = (float)staminaNum/staminaNumMax;
	}

	public void OnClickMaxUpButton() {
	}

	public void OnClickSupplyButton() {
		// The screenshot is written asynchronously, so OpenSupplyWindow waits for the file to
		// exist before opening the share option.
		// An earlier file would pass that wait at once, so it is deleted first.
		System.IO.File.Delete(PopupWindow.GetScreenshotPath());
		Application.CaptureScreenshot("screenshot.png");
        Debug.Log("screenshot is caputured.");
        StartCoroutine(OpenSupplyWindow());
	}

	IEnumerator OpenSupplyWindow() {
		string path = PopupWindow.GetScreenshotPath();
        // One fixed-update wait comes before the first existence check.
        yield return new WaitForFixedUpdate();
		while (!System.IO.File.Exists(path)) {
			yield return null;
		}
		
		if (!SingletonMonoBehaviour<TutorialMgr>.Instance.IsFinished(TutorialMgr.eFlags.HomeStaminaSuply)) {
			// チュートリアル開始
			PopupWindow windowTutorial = PopupWindow.Instantiate(PopupWindow.eType.Tutorial, null);
			windowTutorial.InitializeTutorial(TutorialMgr.eFlags.HomeStaminaSuply);
			// Closing the tutorial repeats the whole click, so a new screenshot is taken and this
			// coroutine starts over.
			windowTutorial.onFinishedClose = OnClickSupplyButton;
		} else {
			PopupWindow windowSupply = PopupWindow.Instantiate(PopupWindow.eType.BuyStaminaSupply, null);
			// The first callback handles the luck yes/no answer, the second a completed share.
			windowSupply.InitializeStaminaSupply(OnClickSupplyYesNo, OnFinishedShare);
            
            // ラック補給矢印を消す
            TutorialArrowObj arrow = buttonSupply.GetComponentInChildren<TutorialArrowObj>();
            if (arrow) {
                arrow.Destroy();
            }
		}
	}

	public void OnClickMaxUpYesNo(bool isYes) {
	}

	public void OnClickSupplyYesNo(bool isYes) {
		if (isYes) {
			// On failure a shop prompt opens, handled by OnClickToShopButton; on success the voice
			// plays and the status, hearts and this bar are refreshed.
			bool isOK = SingletonMonoBehaviour<StaminaMgr>.Instance.FullSupplyByLuck();
			if (!isOK) {
				PopupWindow.Instantiate(PopupWindow.eType.GotoShop, null).InitializeGotoShop(OnClickToShopButton);
                MELTATECUnityPlugins.trackEvent("ラック購入", "ホーム", "ショップへ表示");
			} else {
				// 補給成功
				SoundDriver.PlayVoice((int)IdxResCS.IdxRes_SoundMenu.eID.voSuply);
				HomeStatusDisp.instance.ManualUpdate();
				dokidokiHeartList.Initialize();
				ManualUpdate();
                MELTATECUnityPlugins.trackEvent("ラック消費", "ホーム", SingletonMonoBehaviour<CostumeMgr>.Instance.costumeNum.ToString());
            }
		} else {
			// 「今はショップに戻る」だけでOK
		}
	}

	/// <summary>
	/// Share reward: refills through FullSupplyByTwitter and refreshes the same displays as a luck
	/// supply.
	/// </summary>
	public void OnFinishedShare() {
		Debug.Log("ツイート成功処理");
		SoundDriver.PlayVoice((int)IdxResCS.IdxRes_SoundMenu.eID.voSuply);
		SingletonMonoBehaviour<StaminaMgr>.Instance.FullSupplyByTwitter();
		HomeStatusDisp.instance.ManualUpdate();
		dokidokiHeartList.Initialize();
		ManualUpdate();
		
        MELTATECUnityPlugins.trackEvent("拡散", "ホーム", SingletonMonoBehaviour<CostumeMgr>.Instance.idxResCostumes[SingletonMonoBehaviour<CostumeMgr>.Instance.costumeId].costumeName);
    }

	public void OnClickToShopButton(bool isYes) {
		if (isYes) {
			Debug.Log("ショップへ");
            MELTATECUnityPlugins.trackEvent("ラック購入", "ホーム", "ショップを開いた");
			GameMgr.appCCloud.Purchase.OpenPurchaseView();
		}
	}

	/// <summary>
	/// Both activate the object first so the first child's TweenPosition can play; MoveIn plays it
	/// forward, MoveOut in reverse, leaving the object active.
	/// </summary>
	public void MoveIn() {
		gameObject.SetActive(true);
		TweenPosition tw = transform.GetChild(0).GetComponent<TweenPosition>();
		tw.PlayForward();
	}

	public void MoveOut() {
		gameObject.SetActive(true);
		TweenPosition tw = transform.GetChild(0).GetComponent<TweenPosition>();
		tw.PlayReverse();
	}
}
