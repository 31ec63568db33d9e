using UnityEngine;

public class HomeFeverGauge : MonoBehaviour
{
    /// <summary>
    /// フィーバーテキスト系
    /// </summary>
    [SerializeField]
    GameObject goFeverText;
    
    /// <summary>
    /// ゲージの画像
    /// </summary>
    [SerializeField]
    UISprite sprGauge;
    
    /// <summary>
    /// Counts down in real time, so a changed time scale does not stretch the fever.
    /// </summary>
    float remainingTime;
    
    /// <summary>
    /// タイマー有効
    /// </summary>
    /// <value><c>true</c> if is enable timer; otherwise, <c>false</c>.</value>
    public bool isEnableTimer { get; private set; }

    /// <summary>
    /// 時間切れ時に呼び出す関数
    /// </summary>
    public System.Action onFinished;
    
    /// <summary>
    /// 制限時間
    /// </summary>
    float limitTime;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        isEnableTimer = false;
    }
    
    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        if (isEnableTimer)
        {
            // RealTime.deltaTime is NGUI's unscaled time step.
            remainingTime -= RealTime.deltaTime;
            if (remainingTime <= 0.0f)
            {
                remainingTime = 0.0f;
                isEnableTimer = false;
                // The timer is turned off before the callback, so the callback may restart it.
                if (onFinished != null)
                    onFinished();
            }

            // Runs on the final tick too, so the gauge ends at exactly empty.
            UpdateDisp();
        }
    }
    
    /// <summary>
    /// 表示の更新
    /// </summary>
    void UpdateDisp()
    {
        // A limitTime of zero divides by zero here.
        sprGauge.fillAmount = remainingTime / limitTime;
    }
    
    /// <summary>
    /// Initialize the specified limitTime and onFinished.
    /// </summary>
    /// <param name="limitTime">Limit time.</param>
    /// <param name="onFinished">On finished.</param>
    public void Initialize(float limitTime, System.Action onFinished)
    {
        // The timer stays off until the start effect ends; StartTimer refills it then.
        this.limitTime = limitTime;
        remainingTime = limitTime;
        this.onFinished = onFinished;
        
        // 最初は無効にしておく
        isEnableTimer = false;
        
        // スタートアニメーションを再生する。
        SingletonMonoBehaviour<SSEffectMgr>.Instance.Play(SSEffectMgr.eEffectId.Fever, 1);
        // The callback starts the countdown only after the fever start effect finishes.
        SingletonMonoBehaviour<SSEffectMgr>.Instance.SetOnFinishedCallBack(SSEffectMgr.eEffectId.Fever, OnFinishedStartAnim);
        
        // 登場アニメーションの再生
        MoveIn();
        
        // フィーバータイム中に制御
        SingletonMonoBehaviour<StaminaMgr>.Instance.isFeverTrigger = false;
        // The trigger is cleared before fever mode is set so the same trigger cannot start fever
        // twice; the state is then saved.
        SingletonMonoBehaviour<StaminaMgr>.Instance.isFeverMode = true;
        
        // セーブ
        SaveMgr.Save(false);
    }
    
    /// <summary>
    /// Starts the timer.
    /// </summary>
    public void StartTimer()
    {
        remainingTime = limitTime;
        isEnableTimer = true;
    }

    /// <summary>
    /// On finished start anim.
    /// </summary>
    public void OnFinishedStartAnim()
    {
        StartTimer();
    }

    /// <summary>
    /// Moves the in.
    /// </summary>
    public void MoveIn()
    {
        // Activated first, because a tween on an inactive object does not run.
        gameObject.SetActive(true);

        TweenPosition tween_pos = transform.GetChild(0).GetComponent<TweenPosition>();

        SoundDriver.PlaySe((int)SoundDriver.SE_TYPE.SE_FEVER_IN);
        
        // iOSのみフィーバー中は音声を止めます。
        if(!GameDefine.iOS)
        {
            // Despite the comment above, the voice is skipped on iOS and the sound effect still
            // plays everywhere.
            SoundDriver.PlayVoice((int)SoundDriver.SE_TYPE.VOICE_BV_FVR_01);
        }
        
        //このオブジェクトにあるTweenPositionを再生
        tween_pos.PlayForward();
    }
    
    /// <summary>
    /// Moves the out.
    /// </summary>
    public void MoveOut()
    {
        gameObject.SetActive(true);
        
        TweenPosition tween_pos = transform.GetChild(0).GetComponent<TweenPosition>();
        
        SoundDriver.PlaySe((int)SoundDriver.SE_TYPE.SE_FEVER_OUT);
        
        // Plays the entry tween backwards to slide the gauge out; the object is not deactivated
        // here.
        tween_pos.PlayReverse();
    }
}
