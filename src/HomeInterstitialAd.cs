using UnityEngine;

public class HomeInterstitialAd : MonoBehaviour
{
    /// <summary>
    /// 無操作時の経過時間
    /// </summary>
    float noInputTime;
    
    /// <summary>
    /// 自動判定される時間
    /// </summary>
    readonly float INTERSTITIAL_TIME_MAX = 30.0f;

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        noInputTime = 0.0f;
    }
    
    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        InterstitialUpdate();
    }

    /// <summary>
    /// Interstitial the update.
    /// </summary>
    public void InterstitialUpdate()
    {
        // The idle timer is frozen while an ad is in front.
        if (GameMgr.appCCloud.Ad.IsForegroundAd())
            return;

        // 再開時
        if (noInputTime == -1)
        {
            // 入力を有効
            SingletonMonoBehaviour<InputMgr>.Instance.SetEnable(true);

            // After an ad, input is re-enabled but the timer stays at -1 until a touch restarts
            // it.
            if (Input.touchCount > 0)
            {
                noInputTime = 0.0f;
            }
        }
        else if (PopupWindow.instance || Input.touchCount > 0)
        {
            // An open popup or any touch resets the idle time.
            noInputTime = 0.0f;
        }
        else
        {
            noInputTime += RealTime.deltaTime;
            if (noInputTime >= INTERSTITIAL_TIME_MAX)
            {
                // Without an ad shown, Show is retried every frame once 30 s of idle time have
                // passed.
                Show();
            }
        }
    }

    /// <summary>
    /// Show this instance.
    /// </summary>
    public void Show()
    {
        if (KiiDataMgr.kiiData.ad_popup)
        {
            GameFeatUtility gameFeatUtility = GameFeatUtility.instance;
            
            if (gameFeatUtility != null)
            {
                // The timer is set to -1 only if the ad loads, which pauses counting until the
                // next touch.
                gameFeatUtility.loadPoupGF();

                // 再開時に無操作になる事を防ぐため、無効にする。
                noInputTime = -1;

                // 表示中は入力をさせない。
                SingletonMonoBehaviour<InputMgr>.Instance.SetEnable(false);
            }
        }
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    void OnDestroy()
    {
    }
}
