/*
 * Drives one collectable heart on the home screen, and its `id` picks the
 * StaminaMgr.Instance.heartDatas entry it reads and writes. Initialize and Appear place the heart
 * at its base position and size it from that entry. Each frame, UpdateGrow raises the entry's
 * dpValue over time and tweens the heart's scale between SCALE_SMALL and SCALE_BIG; at the cap it
 * switches to Big and calls GrowHeartImmidiate. Collect flies the heart to a target and stores the
 * status total to show. OnFinishedMove runs when that flight ends: it sends the total to
 * HomeStatusDisp, then either brings the heart back through Appear or deactivates it.
 */
using UnityEngine;

/**
 * ホームのドキドキハート
 * 各ドキドキハート
 */
public class HomeDokidokiHeartObj : MonoBehaviour
{
    //----------------------------------------
    // Public変数
    // - getter setter不可
    //----------------------------------------
    public enum eState
    {
        /// <summary>
        /// Hide means not shown and not touchable. Small hearts grow in UpdateGrow. Big hearts are
        /// full size with particleNormal playing. Move lasts from Collect until OnFinishedMove sets
        /// Hide again.
        /// </summary>
        Hide,
        Small,
        Big,
        Move,
    };

    /// <summary>
    /// 状態
    /// </summary>
    /// <value>The state.</value>
    public eState state { get; private set; }

    /// <summary>
    /// ドキドキハートID
    /// </summary>
    /// <value>The identifier.</value>
    public int id { get; private set; }

    //----------------------------------------
    // Private変数
    // - getter setter不可
    //----------------------------------------
    /// <summary>
    /// パーティクル
    /// </summary>
    [SerializeField]
    ParticleSystem	particleNormal;
    /// <summary>
    /// Plays for the whole Collect flight and is stopped in OnFinishedMove.
    /// </summary>
    [SerializeField]
    ParticleSystem	particleMoveTrail;
    /// <summary>
    /// Not serialized: it is set only through Initialize, and OnFinishedMove moves it to this
    /// heart's x and y before each play.
    /// </summary>
    ParticleSystem	particleMoveFinish;
    
    /// <summary>
    /// body部分のRenderer
    /// </summary>
    [SerializeField]
    Renderer body;
    
    /// <summary>
    /// 設置箇所（固定値）
    /// </summary>
    Vector3 basePosition;
    
    /// <summary>
    /// 過去のDpNum値
    /// </summary>
    int dpNumTmp;

    /// <summary>
    /// 小さいハートのスケール値
    /// </summary>
    readonly float SCALE_SMALL = 62.0f;
    
    /// <summary>
    /// 大きいハートのスケール値
    /// </summary>
    readonly float SCALE_BIG = 192.0f;
    
    //----------------------------------------
    // 関数（初期化）
    //----------------------------------------

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        // Stays hidden until Initialize or Appear chooses another state, so GetDistance returns
        // float.MaxValue before then.
        state = eState.Hide;
    }
    
    //----------------------------------------
    // 関数（更新）
    //----------------------------------------

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        // Unity calls Update only while the object is active, so a deactivated heart does not
        // grow.
        UpdateGrow();
    }

    //----------------------------------------
    // public関数
    //----------------------------------------

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="idx">インデックス.</param>
    /// <param name="pos">位置.</param>
    /// <param name="_particleMoveFinish">Particle move finish.</param>
    internal void Initialize(int idx, Vector3 pos, ParticleSystem _particleMoveFinish)
    {
        // ドキドキハートの設置箇所のインデックスを保持する。
        id = idx;
        
        // 設置箇所（固定値）を保持する。
        basePosition = pos;
        
        // スタミナが付与されるドキドキハートイペクトの表示/非表示
        particleMoveFinish = _particleMoveFinish;

        // スタミナが付与されるドキドキハートイペクトの表示/非表示
        if (StaminaMgr.Instance.heartDatas[id].isActive) 
        {
            // アクティブ（表示する）
            gameObject.SetActive(true);
            
            // 位置
            transform.position = this.basePosition;
            
            // 状態
            if (!StaminaMgr.Instance.heartDatas[id].isMax)
            {
                // 小さいハート
                state = eState.Small;
                
                // ハートをタップすると値が上がり大きくなる。
                float scale = SCALE_SMALL + ((SCALE_BIG - SCALE_SMALL) / (StaminaMgr.Instance.idxResStaminaSpeedNow.dpValueBig - StaminaMgr.Instance.idxResStaminaSpeedNow.dpValueSmall)) * (StaminaMgr.Instance.heartDatas[id].dpValue - StaminaMgr.Instance.idxResStaminaSpeedNow.dpValueSmall);
                // This maps dpValue linearly from the range [dpValueSmall, dpValueBig] onto [62,
                // 192]. For example, with dpValueSmall 1, dpValueBig 11 and dpValue 6, the scale
                // is 62 + (130 / 10) * 5 = 127. The scale is set directly here, with no tween.
                body.transform.parent.localScale = new Vector3(scale, scale, scale);
            }
            else
            {
                // 大きっきハート
                state = eState.Big;
                
                // ハートの大きさ
                float scale = SCALE_BIG;
                // A Big heart is always drawn at 192, whatever its dpValue.
                body.transform.parent.localScale = new Vector3(scale, scale, scale);
                
                // パーティクル（再生）
                particleNormal.Play();
            }
        }
        else
        {
            // 非活性状態（表示しない状態）
            state = eState.Hide;
            
            // パーティクル（停止）
            particleNormal.Stop();
            
            // 非アクティブ（非表示）
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 登場
    /// </summary>
    /// <param name="pos">位置.</param>
    public void Appear(Vector3 pos)
    {
        // 設置箇所（固定値）を保持する。
        this.basePosition = pos;
        
        // 状態が異なる場合は何もしない。
        if (state != eState.Hide)
            return;
        
        // 小さいハート
        state = eState.Small;
        
        // 位置
        transform.position = this.basePosition;
        
        // パーティクル(停止)
        particleNormal.Stop();
        
        // アクティブ（表示する）
        gameObject.SetActive(true);
        
        // ハートの大きさ
        float scale = StaminaMgr.Instance.heartDatas[id].isMax ? SCALE_BIG : SCALE_SMALL;
        // Appear uses only the two fixed sizes. For a Small heart, the next UpdateGrow tweens from
        // 62 toward the interpolated size.
        body.transform.parent.localScale = new Vector3(scale, scale, scale);
        
        // ふわふわ浮き上がるアニメーション
        TweenPosition tween_pos = transform.GetChild(0).GetComponent<TweenPosition>();
        // Puts the floating child back at its tween start and disables that tween, so a returning
        // heart starts at rest. Collect re-enables the tween with PlayForward.
        tween_pos.transform.localPosition = tween_pos.from;

        // ふわふわアニメーションが動かないように止める。
        tween_pos.enabled = false;
    }

    //----------------------------------------
    // private関数
    //----------------------------------------

    /// <summary>
    /// ハートが成長する。
    /// </summary>
    public void UpdateGrow()
    {
        // Inactive entries skip growth altogether, whatever this object's state.
        if (!StaminaMgr.Instance.heartDatas[id].isActive)
            return;
        
        // 小さいハートの場合
        if (state == eState.Small)
        {
            // 今の秒数で一番割合の多い値を求める
            int dpValue_now = StaminaMgr.Instance.heartDatas[id].GetDpValueByTime();
            // dpValue only ever rises here, so a time-based value lower than the stored one is
            // ignored.
            if (StaminaMgr.Instance.heartDatas[id].dpValue < dpValue_now)
                StaminaMgr.Instance.heartDatas[id].dpValue = dpValue_now;
            
            // ドキドキ値の上限値を取得
            int dpValue_max = StaminaMgr.Instance.isFeverMode ? CostumeMgr.Instance.feverDpBonus : StaminaMgr.Instance.idxResStaminaSpeedNow.dpValueBig;
            
            // フィーバータイムのドキドキはレア数や時間度外視で回復数は固定。
            if (StaminaMgr.Instance.isFeverMode)
                StaminaMgr.Instance.heartDatas[id].dpValue = dpValue_max;
            
            // ドキドキ値が成長しきった場合
            if (StaminaMgr.Instance.heartDatas[id].dpValue >= dpValue_max)
            {
                // Setting the cap to the reached value makes the scale formula below give exactly
                // 192: 62 + 130 / (dp - small) * (dp - small). This also holds when fever has
                // pushed dpValue past dpValueBig.
                dpValue_max = StaminaMgr.Instance.heartDatas[id].dpValue;
                
                // 大きいハート
                state = eState.Big;
                
                // スタミナ値 = ドキドキ値の増加
                StaminaMgr.Instance.GrowHeartImmidiate(id);
                
                // パーティクル（再生）
                particleNormal.Play();
            }
            
            // ハートの大きさ
            float scale = SCALE_SMALL + ((SCALE_BIG - SCALE_SMALL) / (dpValue_max - StaminaMgr.Instance.idxResStaminaSpeedNow.dpValueSmall)) * (StaminaMgr.Instance.heartDatas[id].dpValue - StaminaMgr.Instance.idxResStaminaSpeedNow.dpValueSmall);
            // Only x is compared, because all three axes are always set to the same value.
            if (scale != body.transform.parent.localScale.x)
            {
                TweenScale ts = body.transform.parent.GetComponent<TweenScale>();
                // The tween starts from the current scale, wherever an earlier tween left it, and
                // runs to the new target.
                ts.from = body.transform.parent.localScale;
                ts.to = new Vector3(scale, scale, scale);
                ts.PlayForward();
            }
        }
    }

    /// <summary>
    /// ハートとタッチ位置との距離を求める。
    /// </summary>
    /// <returns>The distance.</returns>
    /// <param name="touchPos">Touch position.</param>
    public float GetDistance(Vector2 touchPos)
    {
        // ハートが非表示 or 移動中の場合は、最大値を返す。
        if (state == eState.Hide || state == eState.Move)
            return float.MaxValue;
        
        // The heart's world position is turned into a Vector2, so only x and y count and z is
        // ignored.
        return Vector2.Distance(touchPos, transform.position);
    }

    /// <summary>
    /// ドキドキ値のタッチ処理
    /// </summary>
    /// <param name="moveTarget">Move target.</param>
    public void Collect(Transform moveTarget)
    {
        // 状態
        state = eState.Move;

        //　位置指定してSETすると -> 移動
        TweenPosition tween_pos = GetComponent<TweenPosition>();
        tween_pos.from = transform.localPosition;
        tween_pos.to = moveTarget.transform.localPosition;
        // Rewinds the tween so it plays again from the new start, even if it already ran in an
        // earlier collect.
        tween_pos.ResetToBeginning();
        // Event系
        tween_pos.SetOnFinished(OnFinishedMove);

        // アニメーション
        tween_pos.PlayForward();

        // ふわふわ浮き上がるアニメーション
        TweenPosition tween_pos_wrapper = transform.GetChild(0).GetComponent<TweenPosition>();
        // Random.Range with int arguments excludes its maximum, so the sideways drift end is 20 to
        // 119 and differs for each collect.
        tween_pos_wrapper.to.x = UnityEngine.Random.Range(20, 120);
        // The sideways drift ends halfway through the move to the target.
        tween_pos_wrapper.duration = tween_pos.duration / 2;

        // This also re-enables the tween that Appear disabled.
        tween_pos_wrapper.PlayForward();
        
        // パーティクル（再生/停止）
        particleNormal.Stop();
        // Runs until OnFinishedMove stops it when the heart lands.
        particleMoveTrail.Play();
        
        // 数値を途中から増やす処理
        HomeStatusDisp.instance.isManualUpdate = true;
        // The total is computed at touch time and passed to HomeStatusDisp.ManualUpdate when the
        // flight ends. For example, dpNum 100 plus dpValue 5 stores 105.
        dpNumTmp = StatusMgr.Instance.dpNum + StaminaMgr.Instance.heartDatas[id].dpValue;
    }

    /// <summary>
    /// 移動が終わたった時の処理
    /// </summary>
    void OnFinishedMove()
    {
        // 状態
        state = eState.Hide;
        
        // ふわふわアニメーションを止める
        TweenPosition tween_pos = transform.GetChild(0).GetComponent<TweenPosition>();
        tween_pos.ResetToBeginning();
        // Rewinds and disables the floating tween in the same way Appear does, so the next Collect
        // starts it from the beginning.
        tween_pos.enabled = false;

        // パーティクル（再生/停止）
        particleMoveTrail.Stop();
        
        // パーティクル（再生）
        particleMoveFinish.transform.position = new Vector3(transform.position.x, transform.position.y, particleMoveFinish.transform.position.z);
        // The finish effect keeps its own z and takes only the heart's landing x and y.
        particleMoveFinish.Play();
        
        // 数値を途中から増やす処理
        HomeStatusDisp.instance.ManualUpdate(StatusMgr.Instance.luckNum, dpNumTmp);
        // Runs after ManualUpdate has been given the stored total.
        HomeStatusDisp.instance.PlayDpPlusAnim();
        
        // アクティブ状態の場合
        if (StaminaMgr.Instance.heartDatas[id].isActive)
        {
            // ドキドキハートを表示する。
            Appear(basePosition);
            // Appear acts only from Hide, which was set above, so the heart comes back as Small at
            // basePosition. The return keeps it from being deactivated.
            return;
        }
        
        // ドキドキハートを非表示にする。
        gameObject.SetActive(false);
    }
}
