/*
 * Persistent root singleton. On first Awake it runs the guarded initialization of save data and
 * the other managers, then starts the AppCCloud client. Each frame it lets SaveMgr decide whether
 * to save. On pause it may schedule a local notification for when stamina is full. On resume it
 * cancels notifications, registers or refreshes the Kii user, and syncs the luck item count from
 * the purchase record.
 */
using UnityEngine;

public class GameMgr : SingletonMonoBehaviour<GameMgr>
{
    /// <summary>
    /// Set during Initialize so that a nested call made while the managers are starting does
    /// nothing.
    /// </summary>
    static bool isInitializing;
    /// <summary>
    /// Static so the resume handler and other classes can reach the purchase API without an
    /// instance.
    /// </summary>
    static public AppCCloud appCCloud;

    protected override void Awake() {
        // Only the first instance initializes; a duplicate fails CheckInstance and skips all
        // setup.
        if (CheckInstance()) {
            // 消えないように
            DontDestroyOnLoad(gameObject);
            Initialize();
            Debug.Log("appc init");
            appCCloud = new AppCCloud()
                .SetMK_iOS("YOUR_APPC_MEDIA_KEY")
                .On(AppCCloud.API.InformationAnnounce)
                .On(AppCCloud.API.Store)
                .On(AppCCloud.API.Ad)
                .On(AppCCloud.API.Admob)
                .Start();
        }
    }

    static bool isInitialized = false;
    public void Initialize(bool isForce = false) {
        // Because && binds tighter than ||, this runs once unless isForce is true;
        // KiiDataMgr.Awake also calls it, and whichever call comes second does nothing.
        if (!isInitialized && !isInitializing || isForce) {
            isInitialized = false;
            isInitializing = true;
            // SaveMgr is initialized before the manager chain, which then runs in a fixed order.
            SaveMgr.Initialize();
            SingletonMonoBehaviour<StatusMgr>.Instance.Initialize();
            SingletonMonoBehaviour<TutorialMgr>.Instance.Initialize();
            SingletonMonoBehaviour<CostumeMgr>.Instance.Initialize();
            SingletonMonoBehaviour<StaminaMgr>.Instance.Initialize();
            SingletonMonoBehaviour<SoundMgr>.Instance.Initialize();
            SingletonMonoBehaviour<PresentCodeMgr>.Instance.Initialize();
            isInitialized = true;
            isInitializing = false;
        }
    }

    /// <summary>
    /// Runs after every Update so that changes made during the frame can be saved in the same
    /// frame.
    /// </summary>
    void LateUpdate() {
        // セーブすべきかのチェック
        SaveMgr.LateUpdate();
    }

    void OnDestroy() {
        Destroy(this.gameObject);
    }

    public void OnApplicationPause(bool pause) {
		if (pause) {
			Debug.Log("@@@ applicationWillResignActive or onPause");
			MELTATECUnityPlugins.stop_easytracker();
			// ドキドキ通知
			if (SingletonMonoBehaviour<StaminaMgr>.Instance.isEnableStaminaNotice) {
				long second;
				second = SingletonMonoBehaviour<StaminaMgr>.Instance.GetSecondsUntilMax();
				if (second > 0) {
					// The delay is the number of seconds until stamina reaches its maximum; 111 is
					// the notification ID passed to the plugin.
					EtceteraAndroid.scheduleNotification(second, "ドキコス", "ドキドキがMAXになりましたっ！", "ドキドキがMAXになりましたっ！", "ドキドキがMAXになりましたっ！", 111);
				}
			}
		} else {
			Debug.Log("@@@ applicationDidBecomeActive or onResume");
			MELTATECUnityPlugins.start_easytracker();
			// Clears any pending full-stamina notification, since the app is active again.
			EtceteraAndroid.cancelAllNotifications();

			//ユーザ認証
			string ID = PlayerPrefs.GetString ("Kii_UserName");
			string PASS = PlayerPrefs.GetString ("Kii_Password");
			Debug.Log("CheckUser : " + ID);
			
			// A new user is registered only when no credentials are stored and the prologue is
			// done. Every other case depends on whether a Kii session already exists.
			if (ID.Length == 0 && PASS.Length == 0 && SingletonMonoBehaviour<TutorialMgr>.Instance.IsFinished(TutorialMgr.eFlags.HomePrologue)) {
				Debug.Log("RegUser");
				KiiCloudCall.registUser();
			} else{
				KiiCorp.Cloud.Storage.KiiUser user = KiiCorp.Cloud.Storage.KiiUser.CurrentUser;
				
				if(user == null){
					// Kiiにログインしていないのでなにもしない
					Debug.Log("Kiiログインしてない");
					
				}else{
					resume();
				}
			}

            // ロシアンルーレット残数を取り直す
            // GooglePlayから毎回取得でよい
            int count = appCCloud.Purchase.GetItemCount("meltatec_dokicos_luck");
            // The count is read from the purchase record on every resume; SaveMgr.Save runs only
            // when the value actually changed.
            if (SingletonMonoBehaviour<StatusMgr>.Instance.luckNum != count) {
                SingletonMonoBehaviour<StatusMgr>.Instance.luckNum = count;
                SaveMgr.Save();
            }
		}
    }

	/// <summary>
	/// Fetches game data at most once per 0.3 hours (18 minutes) since the last fetch. For example,
	/// after a fetch at 12:00:00, a resume at 12:10 does nothing and one at 12:20 fetches again.
	/// </summary>
	private void resume(){
		// A missing key yields the 1900 default, which is always old enough; only a stored empty
		// string takes the MinValue path.
		string lastDate = PlayerPrefs.GetString("LastDate", "1900/01/01 00:00:00");

		string timeFormat = "yyyy/MM/dd HH:mm:ss";
		//最終更新時間を加算する
		System.DateTime nextFetchDate = lastDate.Length == 0 ? System.DateTime.MinValue : System.DateTime.ParseExact(lastDate, timeFormat, null);
		nextFetchDate = nextFetchDate.AddHours(0.3);

		System.DateTime date = System.DateTime.Now;

		if (lastDate.Length == 0 || nextFetchDate < date) {
			Debug.Log("Kii再取得 " + nextFetchDate + "   time = " + date);
			// The new timestamp is written before the asynchronous fetch starts, so a failed fetch
			// still waits out the interval.
			PlayerPrefs.SetString ("LastDate", date.ToString(timeFormat));
			
			KiiCloudCall.instance.getKiiGameData ();
		}
	}

    public void OnApplicationQuit(){
		Debug.Log("@@@ application quit");
    }
}
