/*
 * Runs the home-screen girl. ChangeCostume builds her sprite and touch circles, and taps drive
 * both her reactions and heart collection. On a tap, OnTapOnSprite first collects any heart under
 * the touch through CollectHeart. It then finds the touched circle and lets PlayTapAnim pick a
 * reaction from the tap counters. The Happy and Critical reactions call HeartAppear to supply a
 * new heart. While the finger is held, the UpdateDrag coroutine collects hearts every frame. On
 * iOS, OnPress drives tapping and releasing. Start runs Initialize, which keeps a costume that
 * ChangeCostume set earlier.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/**
 * ホームガール
 * 各ガール
 */
public class HomeGirlObj : MonoBehaviour
{
    /// <summary>
    /// ターゲットとなるCamera
    /// </summary>
    [SerializeField]
    Camera targetCamera;

    // ガールスプライト
    public GirlSprite girlSprite;
    
    // スタミナのオブジェクト
    [SerializeField]
    HomeStaminaObj staminaObj;
    
    // タッチ範囲のオブジェクト
    [SerializeField]
    GameObject goTouchCirclesRoot;
    /// <summary>
    /// Filled by ChangeCostume from the children of the loaded circle prefab, in child order.
    /// OnTapOnSprite tests the circles in that order and uses the first hit.
    /// </summary>
    HomeTouchCircleObj[] touchCircles;
    
    // タッチしたときのParticle
    [SerializeField]
    ParticleSystem[] particleTouchGood;
    /// <summary>
    /// Only element 0 is played, and only by the Bad reaction.
    /// </summary>
    [SerializeField]
    ParticleSystem[] particleTouchBad;
    
    /// <summary>
    /// Used here only as a null check before the slap sound and effect play.
    /// </summary>
    [SerializeField]
    UISprite sprSlap;
    
    // Life - ドキドキハートのオブジェクト
    [SerializeField]
    HomeDokidokiHeartList dokidokiHeartList;
    
    /// <summary>
    /// Shows the amount gained by a collect, at the touch point.
    /// </summary>
    [SerializeField]
    HomeDpPlusOnTapObj dpPlusOnTapObj;
    
    // 衣装ID
    [SerializeField]
    int costumeId;
    
    // オプションID
    [SerializeField]
    int optionId;
    
    // デバッグモード 
    [SerializeField]
    bool isDebugMode;
    
    /// <summary>
    /// 衣装を設定したか（ChangeCostume か Initialize で立つ）
    /// </summary>
    bool isInitialized = false;
    
    // タップした回数
    int touchCnt = 0;
    
    // 残り回数（ツンツンしてるとき）
    int touchCntSp = 0;
    
    // Countを取得するためのサーチ
    HomeTouchCircleObj touchCircleLast = null;
    
    // ドラッグしているか
    bool isDragging = false;
    
    // ハートに怒られるまでの猶予
    readonly float TOUCH_ANGRY_RATIO = 0.1f;
    /// <summary>
    /// 怒る為の残り回数の最小値
    /// Scriptable/Sheetがこの定数を学べないのでハードコーディング
    /// </summary>
    readonly int TOUCH_ANGRY_RANDOM_MIN = 11;
    /// <summary>
    /// 怒る為の残り回数の最大値
    /// Scriptable/Sheetがこの定数を学べないのでハードコーディング
    /// </summary>    
    readonly int TOUCH_ANGRY_RANDOM_MAX = 20;
    
    // クリティカルの猶予
    readonly float TOUCH_CRITICAL_RATIO = 0.1f;
    /// <summary>
    /// クリティカルを出す為の残り回数の最小値
    /// Scriptable/Sheetがこの定数を学べないのでハードコーディング
    /// </summary>    
    readonly int TOUCH_CRITICAL_RANDOM_MIN = 5;
    /// <summary>
    /// クリティカルを出す為の残り回数の最大値
    /// Scriptable/Sheetがこの定数を学べないのでハードコーディング
    /// </summary>    
    readonly int TOUCH_CRITICAL_RANDOM_MAX = 10;
    
    /// <summary>
    /// Taken from the girl sprite each time ChangeCostume replaces the sprite.
    /// </summary>
    Animator animator = null;
    
    /// <summary>
    /// The number of consecutive taps on one circle that is allowed before a Bad or Angry reaction.
    /// It is re-rolled each time it triggers.
    /// </summary>
    int touchCntSpMax;
    /// <summary>
    /// The total taps before a Happy or Critical reaction is forced.
    /// </summary>
    int touchCntMax;

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        // 初期化する。先に ChangeCostume された衣装はそのまま使う。
        Initialize();
    }
    
    /// <summary>
    /// Initialize this instance.
    /// </summary>
    void Initialize()
    {
        // 衣装がまだ設定されていなければ、取得して更新する。
        if (!isInitialized)
        {
            // 衣装を取得する。
            costumeId = CostumeMgr.Instance.costumeId;
            
            // オプションを取得する。
            optionId = CostumeMgr.Instance.optionId;
            
            // 衣装の更新
            ChangeCostume(costumeId, optionId);
        }

        // Get Component
        if(!girlSprite) girlSprite = GetComponentInChildren<GirlSprite>();
        // Tap reactions cross-fade on this Animator, so it must belong to the current girlSprite.
        animator = girlSprite.GetComponent<Animator>();
        
        // イベント登録 : タップした時に再生
        girlSprite.SetTapEvent(OnTapOnSprite, OnReleaseOnSprite);
        
        // 見えている全てをわたす
        UICamera.fallThrough = gameObject;
        
        // 変数初期化
        touchCnt = 0;
        touchCntSp = 0;
        touchCircleLast = null;
        // Random.Range with int arguments excludes its maximum, so this gives 5 to 9.
        touchCntMax = UnityEngine.Random.Range(TOUCH_CRITICAL_RANDOM_MIN, TOUCH_CRITICAL_RANDOM_MAX);
        // Likewise gives 11 to 19.
        touchCntSpMax = UnityEngine.Random.Range(TOUCH_ANGRY_RANDOM_MIN, TOUCH_ANGRY_RANDOM_MAX);

        // Lifeを初期化
        staminaObj.Initialize();
        
        // ChangeCostume has set this already.
        isInitialized = true;
    }

    /// <summary>
    /// Changes the costume.
    /// </summary>
    /// <param name="cosId">Cos identifier.</param>
    internal void ChangeCostume(int cosId, int optId = 0)
    {
        // Can run before Initialize; it also sets isInitialized, so a later Initialize keeps
        // this costume.
        costumeId = cosId;
        optionId = optId;
        
        // 子供としてぶら下がっている、ガールの本体
        GameObject goGirlRoot = transform.GetChild(0).gameObject;
        
        // スプライトを破棄する。
        if(girlSprite) Destroy(girlSprite.gameObject);
        
        // ガールのスプライトをロードして登録する。
        girlSprite = GirlSprite.Instantiate(cosId, goGirlRoot, optId);
        // 新しいスプライトのAnimatorを使い、タップイベントを登録する。
        animator = girlSprite.GetComponent<Animator>();
        girlSprite.SetTapEvent(OnTapOnSprite, OnReleaseOnSprite);
        
        // 今の衣装の待機状態を再生する。
        girlSprite.PlayAnim("Cos" + costumeId.ToString("D2") + "_Idle");
        
        // 表情を指定した間隔でランダムに変える。
        girlSprite.PlayFaceAnimationAuto();
        
        // TouchCircleListの削除
        if(goTouchCirclesRoot)
            Destroy(goTouchCirclesRoot);
        
        // Instance
        string path = "TouchCircleList_Cos" + CostumeMgr.GetCostumeIdSuffix(cosId, optId);
        // Loads the circle prefab that is named after the costume and option suffix.
        GameObject goTouchCirclesRootNew = Instantiate(Resources.Load(path)) as GameObject;
        
        // CosData毎の設置
        Transform tfTouchCirclesRootNew = goTouchCirclesRootNew.transform;
        // After re-parenting, the local transform is reset, so the circles line up with the girl
        // root.
        tfTouchCirclesRootNew.parent = goGirlRoot.transform;
        tfTouchCirclesRootNew.localPosition = Vector3.zero;
        tfTouchCirclesRootNew.localRotation = Quaternion.identity;
        tfTouchCirclesRootNew.localScale = Vector3.one;
        // This sets the layer of the root object only; its children keep their own layers.
        goTouchCirclesRootNew.layer = goGirlRoot.layer;
        // Kept so the next ChangeCostume destroys this set before loading a new one.
        goTouchCirclesRoot = goTouchCirclesRootNew;
        
        // TouchCircleの設定
        touchCircles = new HomeTouchCircleObj[goTouchCirclesRoot.transform.childCount];
        for(int i = 0; i < touchCircles.Length; i++)
        {
            touchCircles[i] = goTouchCirclesRoot.transform.GetChild(i).GetComponent<HomeTouchCircleObj>();
        }
        
        // Marks the costume as set, so Initialize does not replace it.
        isInitialized = true;
    }

    /// <summary>
    /// Plays the tap animation.
    /// </summary>
    /// <param name="touchPos">Touch position.</param>
    /// <param name="dpNum">Dp number.</param>
    void PlayTapAnim(HomeTouchCircleObj touchObj, int dpNum)
    {
        bool FlgRand = StaminaMgr.Instance.isFeverMode;
        
        // touchCntSp counts consecutive taps on the same circle; a tap on no circle (null) counts
        // as a circle of its own. touchCnt counts every tap.
        if (touchCircleLast == touchObj)
        {
            touchCntSp++;
            touchCnt++;
        }
        else
        {
            // A different circle restarts the streak at 1, because this tap is the first of the
            // new streak.
            touchCntSp = 1;
            touchCnt++;
        }
        
        touchCircleLast = touchObj;

        HomeTouchCircleObj.eType anim_type = HomeTouchCircleObj.eType.Normal;

        // 溢れる、ランダムで何かいい感じの処理が入る
        if (dpNum >= StaminaMgr.Instance.idxResStaminaSpeedNow.dpValueBig
            || touchCnt >= touchCntMax)
        {
            // A Happy or Critical reaction comes when this tap collected at least dpValueBig, or
            // the tap count reached touchCntMax. A roll of 0.1 or less gives Critical: 0.07 gives
            // Critical and 0.5 gives Happy. Then the threshold is re-rolled and the count reset.
            float rand = UnityEngine.Random.Range(0.0f, 1.0f);
            anim_type = rand <= TOUCH_CRITICAL_RATIO ? HomeTouchCircleObj.eType.Critical : HomeTouchCircleObj.eType.Happy;
            touchCntMax = UnityEngine.Random.Range(TOUCH_CRITICAL_RANDOM_MIN, TOUCH_CRITICAL_RANDOM_MAX);
            touchCnt = 0;
        }
        // ツンツンしている時のパターン
        else if (touchCntSp > touchCntSpMax)
        {
            // Checked only when the branch above did not fire. With touchCntSpMax at 11, the 12th
            // consecutive tap on one circle triggers it. Angry comes on a roll of 0.1 or less, and
            // both counters reset.
            float rand = UnityEngine.Random.Range(0.0f, 1.0f);
            anim_type = rand <= TOUCH_ANGRY_RATIO ? HomeTouchCircleObj.eType.Angry : HomeTouchCircleObj.eType.Bad;
            touchCntSpMax = UnityEngine.Random.Range(TOUCH_ANGRY_RANDOM_MIN, TOUCH_ANGRY_RANDOM_MAX);
            touchCntSp = 0;
            touchCnt = 0;
        }
        
        switch (anim_type)
        {
            case HomeTouchCircleObj.eType.Normal :
            // Any unlisted type falls through to the Normal handling.
            default :
            {
                if (!SoundDriver.IsPlayingVoice(null) && !GameDefine.iOS)
                {
                    // ボイスのランダム
                    int rand = UnityEngine.Random.Range(0, 10);
                    // Random.Range(0, 10) gives 0 to 9, so TUC_01 plays for 1 to 9 (9 in 10) and
                    // TUC_02 only for 0.
                    int idx = rand > 0 ? (int)SoundDriver.SE_TYPE.VOICE_BV_TUC_01 : (int)SoundDriver.SE_TYPE.VOICE_BV_TUC_02;
                    
                    // voice没
                    if(!SoundDriver.isPlayingVoice)
                    {
                        // The callback returns the face to Normal when this voice ends.
                        SoundDriver.PlayVoice(idx);
                        SingletonMonoBehaviour<SoundDriver>.Instance.SetOnVoiceFinished(() => {
                            girlSprite.ChangeFaceType(GirlSprite.eFaceType.Normal);
                        });
                    }

                    girlSprite.ChangeFaceType(GirlSprite.eFaceType.Normal);
                }
                
                break;
            }

            case HomeTouchCircleObj.eType.Happy :
            {
                if (particleTouchGood != null)
                {
                    for(int i = 0; i < particleTouchGood.Length; i++)
                    {
                        // Each particle moves to the touch point's x and y, keeping its own z.
                        particleTouchGood[i].transform.position = new Vector3(UICamera.lastWorldPosition.x, UICamera.lastWorldPosition.y, particleTouchGood[i].transform.position.z);
                        particleTouchGood[i].Play();
                    }
                }
                
                if (!GameDefine.iOS)
                {
                    // Random.Range(0, 2) gives 0 or 1, so each voice has an even chance.
                    int rand = UnityEngine.Random.Range(0, 2);
                    int idx = rand > 0 ? (int)SoundDriver.SE_TYPE.VOICE_BV_DSR_01 : (int)SoundDriver.SE_TYPE.VOICE_BV_DSR_02;
                    
                    SoundDriver.PlayVoice(idx);
                    SingletonMonoBehaviour<SoundDriver>.Instance.SetOnVoiceFinished(() => {
                        girlSprite.ChangeFaceType(GirlSprite.eFaceType.Normal);
                    });
                    
                    girlSprite.ChangeFaceType(GirlSprite.eFaceType.Happy);
                }
                // iOSの場合はSE
                else
                {
                    SoundDriver.PlaySe((int)SoundDriver.SE_TYPE.SE_BV_HEART_01);
                }
                
                
                // Happy makes a small heart only when the tap collected nothing. Critical, below,
                // always makes a big one.
                if (dpNum == 0)
                    HeartAppear(false);

                break;
            }
            
            case HomeTouchCircleObj.eType.Critical :
            {
                if (particleTouchGood != null)
                {
                    for(int i = 0; i < particleTouchGood.Length; i++)
                    {
                        particleTouchGood[i].transform.position = new Vector3(UICamera.lastWorldPosition.x, UICamera.lastWorldPosition.y, particleTouchGood[i].transform.position.z);
                        particleTouchGood[i].Play();
                    }
                }
                
                if (!GameDefine.iOS)
                {
                    int idx = (int)SoundDriver.SE_TYPE.VOICE_BV_DPCLT_01;
                    
                    SoundDriver.PlayVoice(idx);
                    SingletonMonoBehaviour<SoundDriver>.Instance.SetOnVoiceFinished(() => {
                        girlSprite.ChangeFaceType(GirlSprite.eFaceType.Normal);
                    });
                    
                    girlSprite.ChangeFaceType(GirlSprite.eFaceType.Blush);
                }
                // iOSの場合はSE
                else
                {
                    SoundDriver.PlaySe((int)SoundDriver.SE_TYPE.SE_BV_HEART_01);
                }
                
                HeartAppear(true);

                break;
            }
            
            case HomeTouchCircleObj.eType.Bad:
            {
                if (!GameDefine.iOS)
                {
                    int rand = UnityEngine.Random.Range(0, 2);
                    int idx = rand > 0 ? (int)SoundDriver.SE_TYPE.VOICE_BV_AT_01 : (int)SoundDriver.SE_TYPE.VOICE_BV_AT_02;
                    SoundDriver.PlayVoice(idx);

                    SingletonMonoBehaviour<SoundDriver>.Instance.SetOnVoiceFinished(() => {
                        girlSprite.ChangeFaceType(GirlSprite.eFaceType.Normal);
                    });
                    
                    girlSprite.ChangeFaceType(GirlSprite.eFaceType.Trouble);
                    
                    if (particleTouchBad != null)
                    {
                        int i = 0;
                        // Only the first Bad particle is placed and played.
                        particleTouchBad[i].transform.position = new Vector3(UICamera.lastWorldPosition.x, UICamera.lastWorldPosition.y, particleTouchBad[i].transform.position.z);
                        particleTouchBad[i].Play();
                    }
                }
                
                break;
            }
            
            case HomeTouchCircleObj.eType.Angry:
            {
                if (!GameDefine.iOS)
                {
                    int idx = (int)SoundDriver.SE_TYPE.VOICE_BV_ANG_01;
                    
                    SoundDriver.PlayVoice(idx);
                    SingletonMonoBehaviour<SoundDriver>.Instance.SetOnVoiceFinished(() => {
                        girlSprite.ChangeFaceType(GirlSprite.eFaceType.Normal);
                    });
                    
                    girlSprite.ChangeFaceType(GirlSprite.eFaceType.Angry);
                    
                    // 演出：ビンタ
                    if (sprSlap != null)
                    {
                        // The slap sound and effect play only when sprSlap is assigned.
                        SoundDriver.PlaySe((int)SoundDriver.SE_TYPE.SE_BV_SLAP);
                        
                        // 演出の再生。
                        SingletonMonoBehaviour<SSEffectMgr>.Instance.Play(SSEffectMgr.eEffectId.Slap, 1);
                    }
                }
                
                break;
            }
        }
        
        if (!GameDefine.iOS)
        {
            // Uses the circle's own animation state when it has one; a null circle or an empty
            // name falls back to Cos_Default. The 0.01 fade is almost instant.
            if (touchObj && !string.IsNullOrEmpty(touchObj.animStateName))
            {
                // touchCircleLast equals touchObj here, since it was assigned above.
                animator.CrossFade(touchCircleLast.animStateName, 0.01f);
            }
            else
            {
                animator.CrossFade("Cos_Default", 0.01f);
            }
        }
    }
    
    /// <summary>
    /// Heart the appear.
    /// </summary>
    /// <param name="isBig">If set to <c>true</c> is big.</param>
    void HeartAppear(bool isBig)
    {
        // ドキドキハートが付与される。
        if (dokidokiHeartList != null)
        {
            // Supply returns the index of the heart it filled, so the list shows that heart and
            // the stamina gauge is refreshed.
            int idx = StaminaMgr.Instance.Supply(DateTime.UtcNow, isBig);
            dokidokiHeartList.Appear(idx);
            
            // スタミナのゲージが追加される。
            staminaObj.ManualUpdate();
        }
    }

    IEnumerator PlayPartAnimDelay(string animStateName, float delay)
    {
        yield return new WaitForSeconds(delay);
        animator.CrossFade(animStateName, 0.1f);
    }

    /// <summary>
    /// On tap on sprite.
    /// </summary>
    public void OnTapOnSprite()
    {
        Vector2 touchPos = UICamera.lastWorldPosition;
        Debug.Log("touchPos = " + touchPos);
        
        // Collecting runs first, so the amount gained can drive the reaction chosen in
        // PlayTapAnim.
        int dp = CollectHeart();
        
        // 各分類
        if (touchCircles != null)
        {
            bool isRunTap = false;
            for(int i = 0; i < touchCircles.Length; i++)
            {
                if (touchCircles[i].IsHit(touchPos))
                {
                    isRunTap = true;
                    PlayTapAnim(touchCircles[i], dp);
                    break;
                }
            }
            
            // With no circle hit, the tap is still counted and reacts as the null circle.
            if (!isRunTap)
                PlayTapAnim(null, dp);
        }
        
        // Stopped and started by name, so a drag loop left from an earlier tap does not run on.
        StopCoroutine("UpdateDrag");
        isDragging = true;
        // UpdateDrag waits one frame first, so its first collect comes the frame after this tap's
        // own collect.
        StartCoroutine("UpdateDrag");
    }
    
    /// <summary>
    /// On release on sprite.
    /// </summary>
    public void OnReleaseOnSprite()
    {
        // Clearing the flag is what ends the UpdateDrag loop when the coroutine next resumes.
        isDragging = false;
        StopCoroutine(UpdateDrag());
    }
    
    /// <summary>
    /// Updates the drag.
    /// </summary>
    /// <returns>The drag.</returns>
    IEnumerator UpdateDrag()
    {
        // The one-frame wait keeps the first drag collect from falling in the same frame as the
        // tap's collect.
        yield return null;
        
        while (isDragging)
        {
            CollectHeart();
            
            yield return null;
        }
    }
    
    /// <summary>
    /// Raises the drag event.
    /// </summary>
    /// <param name="delta">Delta.</param>
    public void OnDrag(Vector2 delta)
    {
        Debug.Log("OnDrag : " + delta);
        CollectHeart();
    }
    
    /// <summary>
    /// Raises the press event.
    /// </summary>
    /// <param name="isPressed">If set to <c>true</c> is pressed.</param>
    public void OnPress(bool isPressed)
    {
        Debug.Log("OnPress : " + isPressed);
        
        // android
        if (!GameDefine.iOS)
        {
            // Off iOS, a press only collects; the tap reaction comes through the sprite's tap
            // event.
            if (isPressed)
                CollectHeart();
        }
        // iOSタッチ直後タッチ終了直前
        else
        {
            // タッチ
            if (isPressed)
                OnTapOnSprite();
            // 終了
            else
                OnReleaseOnSprite();
        }
    }
    
    /// <summary>
    /// Collects the heart.
    /// </summary>
    /// <returns>The heart.</returns>
    int CollectHeart()
    {
        Vector2 touchPos = UICamera.lastWorldPosition;
        Debug.Log("touchPos = " + touchPos);
        int dpRet = 0;
        
        // Set on every call, whether or not a heart was hit.
        HomeStaminaObj.isUpdateFrame = true;
        
        if (dokidokiHeartList != null)
        {
            // ドキドキハートのタッチによるスタミナ回復処理
            int idx = dokidokiHeartList.Collect(touchPos);
            
            // ドキドキハートのタッチ数の増加
            if (idx >= 0)
            {
                StaminaMgr.Instance.AddTapCount();
                // A non-negative idx means the list hit a heart. The tap count rises and the
                // amount returned by StaminaMgr becomes this method's result.
                dpRet = StaminaMgr.Instance.CollectHeart(idx);
                SoundDriver.PlaySe((int)SoundDriver.SE_TYPE.VOICE_BV_DPPLUS);
                
                if (dpPlusOnTapObj != null)
                {
                    // The pop-up shows only for a positive gain, so an empty collect shows
                    // nothing.
                    if (dpRet > 0)
                    {
                        dpPlusOnTapObj.gameObject.SetActive(true);
                        dpPlusOnTapObj.Play(dpRet);
                    }
                }
            }
        }
        
        // チュートリアル処理
        if (PopupWindow.instance == null)
        {
            // フィーバーと倍率のチュートリアルを表示する
            if (!TutorialMgr.Instance.IsFinished(TutorialMgr.eFlags.HomeSecond))
            {
                // ドキドキを一定値貯めるまではチュートリアルを出さない
                if (StaminaMgr.Instance.staminaNumMax <= StatusMgr.Instance.dpNum)
                {
                    // The tutorials come in a fixed order: HomeSecond, then HomeToCostume, then
                    // HomeStaminaSuply. Each is checked only after the earlier ones are finished,
                    // and only while no popup is open.
                    PopupWindow window = PopupWindow.Instantiate(PopupWindow.eType.Tutorial, null);
                    window.InitializeTutorial(TutorialMgr.eFlags.HomeSecond);
                    
                    if (!GameDefine.iOS)
                    {
                        window.onFinishedClose = () => {
                            SoundDriver.PlayVoice((int)SoundDriver.SE_TYPE.VOICE_FTC_FEVER);
                        };
                    }
                }
            }
            // 衣装タイムへ移行するチュートリアルを出す
            else if (!TutorialMgr.Instance.IsFinished(TutorialMgr.eFlags.HomeToCostume))
            {
                // The threshold is the price of the costume at index 1.
                if (CostumeMgr.Instance.idxResCostumes[1].price <= StatusMgr.Instance.dpNum)
                {
                    PopupWindow window = PopupWindow.Instantiate(PopupWindow.eType.Tutorial, null);
                    window.InitializeTutorial(TutorialMgr.eFlags.HomeToCostume);
                    window.onFinishedClose = () => {
                        if (TutorialArrowObj.instance)
                            TutorialArrowObj.instance.Destroy();
                        UIButton buttonCostume = FooterMgr.instance.uiButtons[(int)FooterMgr.eButtonId.Costume];
                        FooterMgr.instance.SetActive(FooterMgr.eButtonId.Costume);    // こっちのタイミングは間違いではない。
                        TutorialArrowObj.Instantiate(buttonCostume.gameObject, 100.0f, true);
                    };
                }
            }
            // ヒマつぶしに誘導するチュートリアル
            else if (!TutorialMgr.Instance.IsFinished(TutorialMgr.eFlags.HomeStaminaSuply))
            {
                if (TutorialMgr.Instance.IsFinished(TutorialMgr.eFlags.HomeLuck))
                {
                    // Needs a positive gain from this collect, no fever mode, and no event window
                    // open.
                    if (dpRet > 0 && !StaminaMgr.Instance.isFeverMode && EventWindow.instance == null)
                    {
                        PopupWindow window = PopupWindow.Instantiate(PopupWindow.eType.Tutorial, null);
                        window.InitializeTutorial(TutorialMgr.eFlags.HomeStaminaSuply);
                        window.onFinishedClose = () => {
                            staminaObj.buttonSupply.gameObject.SetActive(true);
                        };
                    }
                }
            }
        }

        return dpRet;
    }
    
    /// <summary>
    /// Gets the random point.
    /// </summary>
    /// <returns>The random point.</returns>
    /// <param name="panelHearts">Panel hearts.</param>
    public Vector2 GetRandomPoint(UIPanel panelHearts)
    {
        Vector2 posTouch;
        Vector3[] v3Side = panelHearts.GetSides(null);
        
        // HomeGirlObjのColliderのみタッチ可
        while(true)
        {
            // Corner indices 0 and 2 give the x range; 3 and 1 give the y range.
            posTouch.x = UnityEngine.Random.Range(v3Side[0].x, v3Side[2].x);
            posTouch.y = UnityEngine.Random.Range(v3Side[3].y, v3Side[1].y);
            
            // The ray starts at the camera's near clip plane and points along +z. The depth tested
            // below is the distance from the near plane to the far plane.
            Ray ray = new Ray(new Vector3(posTouch.x, posTouch.y, targetCamera.nearClipPlane), Vector3.forward);
            
            // Keeps drawing points until one lands in the sprite's heart-pop area.
            if (girlSprite.IsHeartPopArea(ray, targetCamera.farClipPlane - targetCamera.nearClipPlane))
                break;
        }
        
        return posTouch;
    }
}
