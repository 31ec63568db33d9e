/*
 * Keeps the heart (stamina) slots that refill over time and are tapped for DP, along with tap
 * counters, notice flags and fever flags. Hearts live in a fixed array sized by row 0 of the
 * max-stamina master: Supply fills the first empty slot, and CollectHeart pays a slot's dpValue to
 * StatusMgr and empties it. WakeTimer catches up on hearts owed since lastSuplyDate after time
 * away, while UpdateTimer adds frame time to timeFromLastDate and supplies a heart each time one
 * duration is reached. Both masters load on first use, the speed row in use is chosen by
 * staminaSpeedLv, and Save, Load and Format move state through SaveData.
 */
using UnityEngine;
using System;
using KiiCorp.Cloud.Storage;

/// <summary>
/// ハート要素マネージャ
/// </summary>
public class StaminaMgr : SingletonMonoBehaviour<StaminaMgr>
{
    #region プロパティ変数
    /// <summary>
    /// スタミナの最大数マスタ
    /// </summary>
    private IdxResCS.IdxRes_StaminaMax[] m_idxResStaminaMax = null;
    /// <summary>
    /// スタミナの増加スピードマスタ
    /// </summary>
    private IdxResCS.IdxRes_StaminaSpeed[] m_idxResStaminaSpeed = null;
    /// <summary>
    /// ハートの増加通知  ※ローカル設定値
    /// </summary>
    public bool isEnableStaminaNotice = true;
    /// <summary>
    /// 交換度通知  ※ローカル設定値
    /// </summary>
    public bool isEnableKoukandoNotice = true;
    /// <summary>
    /// フィーバートリガー起動中かどうか？
    /// </summary>
    public bool isFeverTrigger = false;
    /// <summary>
    /// フィーバーモード中かどうか？
    /// </summary>
    [NonSerialized]
    public bool isFeverMode = false;
    /// <summary>
    /// ハードフィーバーモード中かどうか？
    /// </summary>
    public bool isFeverModeHard = false;
    /// <summary>
    /// あいさつ完了したかどうかのフラグ  ※ローカル設定値
    /// </summary>
    public bool isGreetingDone = false;
    #endregion
    #region プロパティ
    /// <summary>
    /// ハートの成長値
    /// </summary>
    [Serializable]
    public class Heart
    {
        /// <summary>
        /// UTC time the slot was filled; DateTime.MaxValue marks an empty or collected slot, and
        /// GetDpValueByTime returns 0 for it.
        /// </summary>
        public DateTime birthDate;
        public bool isMax;
        /// <summary>
        /// DP paid out when the heart is collected; it is set by Supply, WakeTimer or
        /// GrowHeartImmidiate and is not recomputed on its own as time passes.
        /// </summary>
        public int dpValue;
        /// <summary>
        /// True while the slot holds a heart; staminaNum counts these flags.
        /// </summary>
        public bool isActive;

        public Heart()
        {
            birthDate = DateTime.MaxValue;
            dpValue = 0;	// DPの量
            isMax = false;	// 最大タイムを満たしているかどうか
            isActive = false;	// Saveパラメータ
        }

        /// <summary>
        /// With a full-growth isMax heart the result is dpValueBig; otherwise it rises linearly
        /// from dpValueSmall to dpValueBig over growTime and is truncated to int. Example: small
        /// 10, big 50, growTime 100s and 25s elapsed give 10 + 40*25/100 = 20.
        /// </summary>
        public int GetDpValueByTime()
        {
            if (isMax)
            {
                return SingletonMonoBehaviour<StaminaMgr>.Instance.idxResStaminaSpeedNow.dpValueBig;
            }
            else
            {
                if (birthDate == DateTime.MaxValue)
                    return 0;
                // 現在の時間で最大値を返す
                double elapsedTime = (DateTime.UtcNow - birthDate).TotalSeconds;
                // A birth time at or after now, such as clock skew, yields 0 rather than a value
                // below dpValueSmall.
                if (elapsedTime <= 0)
                    return 0;
                if (elapsedTime >= SingletonMonoBehaviour<StaminaMgr>.Instance.growTime)
                {
                    return SingletonMonoBehaviour<StaminaMgr>.Instance.idxResStaminaSpeedNow.dpValueBig;
                }
                return (int)(SingletonMonoBehaviour<StaminaMgr>.Instance.idxResStaminaSpeedNow.dpValueSmall +
                             (SingletonMonoBehaviour<StaminaMgr>.Instance.idxResStaminaSpeedNow.dpValueBig - SingletonMonoBehaviour<StaminaMgr>.Instance.idxResStaminaSpeedNow.dpValueSmall) * elapsedTime / SingletonMonoBehaviour<StaminaMgr>.Instance.growTime);
            }
        }
    }

    /// <summary>
    /// 進捗状態
    /// </summary>
    [Serializable]
    public class SaveData
    {
        public DateTime lastSuplyDate;
        public int staminaSpeedLv;
        public int staminaMaxLv;
        /// <summary>
        /// Written by Save but not read back by Load, because the live array length always follows
        /// row 0 of the max master.
        /// </summary>
        public int staminaNumMax;
        public bool isEnableStaminaNotice;
        public bool isEnableKoukandoNotice;
        public DateTime lastTouchDate;
        public int koukandoCnt;
        public DateTime lastTweetDate;
        public int totalTapCount;
        /// <summary>
        /// Save fills this with references to the live Heart objects, so later changes to those
        /// hearts show up in this SaveData as well.
        /// </summary>
        public Heart[] heartDatas;
        public bool isFeverTrigger;
        public bool isFeverModeHard;

        public SaveData()
        {
            lastSuplyDate = DateTime.MinValue;
            lastTouchDate = DateTime.MinValue;
            lastTweetDate = DateTime.MinValue;
            staminaSpeedLv = 0;
            staminaMaxLv = 0;
            // The constructor reads the StaminaMgr singleton and its master, so a SaveData can
            // only be built once that instance exists.
            staminaNumMax = SingletonMonoBehaviour<StaminaMgr>.Instance.idxResStaminaMax[0].value;
            isEnableStaminaNotice = true;
            isEnableKoukandoNotice = true;
            koukandoCnt = 0;
            totalTapCount = 0;
            isFeverTrigger = false;
            isFeverModeHard = false;

            heartDatas = new Heart[staminaNumMax];
            for (int i = 0; i < heartDatas.Length; i++)
            {
                heartDatas[i] = new Heart();
            }
        }
    }

    /// <summary>
    /// ハートの最終供給日時
    /// </summary>
    public DateTime lastSuplyDate {
        // UTC time of the latest supply; WakeTimer steps it forward one duration per heart it
        // hands out, and Supply sets it to the supply time.
        get;
        private set;
    }
    /// <summary>
    /// ハートの最終供給日時からの経過時間
    /// </summary>
    public double timeFromLastDate {
        // Seconds counted toward the next heart; UpdateTimer adds frame time to it and Supply
        // resets it to 0.
        get;
        private set;
    }
    /// <summary>
    /// ハートの個数
    /// </summary>
    public int staminaNum {
        get {
            // Returns 0 when the first slot is null, which guards against hearts copied in by Load
            // that are missing.
            if (heartDatas[0] == null) {
                return 0;
            }

            int num = 0;
            for (int i = 0; i < heartDatas.Length; i++) {
                if (heartDatas[i].isActive) {
                    num++;
                }
            }
            return num;
        }
    }
    /// <summary>
    /// ハートの個数の最大Default値
    /// </summary>
    public int staminaNumMax {
        get {
            // Always row 0, whatever staminaMaxLv is, so the slot count never changes with level.
            return SingletonMonoBehaviour<StaminaMgr>.Instance.idxResStaminaMax[0].value; // でふぉるとであること！
        }
    }
    /// <summary>
    /// ハートが増えるスピードレベル (idxResStaminaSpeedのインデックス)
    /// </summary>
    public int staminaSpeedLv {
        get;
        private set;
    }
    /// <summary>
    /// ハートの最大数レベル (idxResStaminaMaxのインデックス)
    /// </summary>
    public int staminaMaxLv {
        get;
        private set;
    }
    /// <summary>
    /// タップした回数
    /// </summary>
    public int totalTapCount {
        get;
        private set;
    }
    /// <summary>
    /// ハートの個数の最大値の段階
    /// </summary>
    public IdxResCS.IdxRes_StaminaMax[] idxResStaminaMax {
        get {
            if (m_idxResStaminaMax == null) {
                IdxResCS.File<IdxResCS.IdxRes_StaminaMax> file = new IdxResCS.File<IdxResCS.IdxRes_StaminaMax>("IdxRes/IdxRes_StaminaMax");
                m_idxResStaminaMax = new IdxResCS.IdxRes_StaminaMax[file.Count];
                for (int i = 0; i < m_idxResStaminaMax.Length; i++) {
                    // Only the first entry of each master row is kept, so array index equals
                    // level.
                    m_idxResStaminaMax[i] = file[i][0];
                }
            }
            return m_idxResStaminaMax;
        }
    }
    /// <summary>
    /// ハートが増えるスピードの段階
    /// </summary>
    public IdxResCS.IdxRes_StaminaSpeed[] idxResStaminaSpeed {
        get {
            if (m_idxResStaminaSpeed == null) {
                IdxResCS.File<IdxResCS.IdxRes_StaminaSpeed> file = new IdxResCS.File<IdxResCS.IdxRes_StaminaSpeed>("IdxRes/IdxRes_StaminaSpeed");
                m_idxResStaminaSpeed = new IdxResCS.IdxRes_StaminaSpeed[file.Count];
                for (int i = 0; i < m_idxResStaminaSpeed.Length; i++) {
                    m_idxResStaminaSpeed[i] = file[i][0];
                }
            }
            return m_idxResStaminaSpeed;
        }
    }
    /// <summary>
    /// ハートが増えるスピードレベルに対応した増殖スピードの値
    /// </summary>
    public IdxResCS.IdxRes_StaminaSpeed idxResStaminaSpeedNow {
        get {
            // staminaSpeedLv must be a valid row index; StaminaSpeedLvUp only raises it while a
            // next row exists.
            return idxResStaminaSpeed[staminaSpeedLv];
        }
    }
    /// <summary>
    /// ハートをタップした最終日時
    /// </summary>
    public DateTime lastTouchDate {
        get;
        private set;
    }
    /// <summary>
    /// あと何回タップしたら交換度が貰えるかのカウンタ
    /// </summary>
    public int koukandoCnt {
        get;
        private set;
    }
    /// <summary>
    /// 最終Twitter日時 
    /// </summary>
    public DateTime lastTweetDate {
        get;
        private set;
    }
    /// <summary>
    /// ハートが成長する最大速度
    /// ハートの個数に依存しないので、壁紙ホーム「おかわり」に依存します
    /// </summary>
    public float growTime {
        get {
            // Fever mode switches to the shorter or longer fever grow time of the same speed row.
            return isFeverMode ? idxResStaminaSpeedNow.growTimeFever : idxResStaminaSpeedNow.growTime;
        }
    }
    /// <summary>
    /// ハートのデータ配列
    /// ※※ここはセーブ引継ぎを気をつけること！
    /// 中の配列数がおかわりの上限移行時の不整合などに注意すること
    /// 初期化時に毎回作り直すし、ハート数マスタの配列数チェックしよう
    /// </summary>
    /// <value>The heart datas.</value>
    public Heart[] heartDatas {
        get {
            // 初期化処理時、heartDatasが設定されていない場合
            if (m_heartDatas == null || m_heartDatas.Length == 0) {
                m_heartDatas = new Heart[staminaNumMax];
                for (int i = 0; i < m_heartDatas.Length; ++i) {
                    m_heartDatas[i] = new Heart();
                }
            }
            return m_heartDatas;
        }
    }
    private Heart[] m_heartDatas = null;
    #endregion
    #region セーブ系
    /// <summary>
    /// Runs the defaults through Load, so a new game follows the same path as loaded data,
    /// including Initialize.
    /// </summary>
    public void Format(ref SaveData dat) {
        dat = new SaveData();

        Load(dat);
    }

    /// <summary>
    /// The caller's dat is updated in place; hearts are stored by reference, not cloned.
    /// </summary>
    public void Save(ref SaveData dat)
    {
        dat.lastSuplyDate = lastSuplyDate;
        dat.lastTouchDate = lastTouchDate;
        dat.lastTweetDate = lastTweetDate;
        dat.staminaSpeedLv = staminaSpeedLv;
        dat.staminaMaxLv = staminaMaxLv;
        dat.staminaNumMax = staminaNumMax;
        dat.isEnableStaminaNotice = isEnableStaminaNotice;
        dat.isEnableKoukandoNotice = isEnableKoukandoNotice;
        dat.koukandoCnt = koukandoCnt;
        dat.totalTapCount = totalTapCount;
        dat.heartDatas = new Heart[staminaNumMax];
        for (int i = 0; i < staminaNumMax; i++) {
            dat.heartDatas[i] = heartDatas[i];
        }
        dat.isFeverTrigger = isFeverTrigger;
        dat.isFeverModeHard = isFeverModeHard;
    }

    public void Load(SaveData dat)
    {
        lastSuplyDate = dat.lastSuplyDate;
        lastTouchDate = dat.lastTouchDate;
        lastTweetDate = dat.lastTweetDate;
        staminaSpeedLv = dat.staminaSpeedLv;
        staminaMaxLv = dat.staminaMaxLv;
        isEnableStaminaNotice = dat.isEnableStaminaNotice;
        isEnableKoukandoNotice = dat.isEnableKoukandoNotice;
        koukandoCnt = dat.koukandoCnt;
        totalTapCount = dat.totalTapCount;
        isFeverTrigger = dat.isFeverTrigger;
        isFeverModeHard = dat.isFeverModeHard;
        // dat.heartDatas must hold at least staminaNumMax entries, or the index goes out of range.
        for (int i = 0; i < staminaNumMax; i++) {
            heartDatas[i] = dat.heartDatas[i];
        }
        // 初期化
        Initialize();
    }
    #endregion
    #region MonoBehaviourメソッド
    protected override void Awake() {
        // Only the instance that CheckInstance accepts survives scene loads and starts GameMgr.
        if(CheckInstance() == true) {
            DontDestroyOnLoad(gameObject);
            SingletonMonoBehaviour<GameMgr>.Instance.Initialize(false);
        }
    }
    #endregion
    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="isForce">強制初期化</param>
    private static bool isInitialized = false;
    /// <summary>
    /// Only sets a static flag shared across instances; no master data is loaded here.
    /// </summary>
    public void Initialize(bool isForce=false)
    {
        if (isInitialized == false || isForce) {
            isInitialized = true;
        }
    }
    /// <summary>
    /// 毎日タイマー初期化
    /// </summary>
    public void WakeTimer()
    {
        // 現在の時刻
        DateTime dtnow = DateTime.UtcNow;

        // 以下はハートを計算する

        // ハートが満タンじゃない場合
        if (staminaNum < staminaNumMax) {
            // 最終ハート供給日時から今までの経過時間
            TimeSpan tsFromLastDate = dtnow - lastSuplyDate;
            // ハートが増加する単位時間に満たない端時間
            double elapsedSeconds;
            // スタミナハート全部増加時間経過してる場合
            if (tsFromLastDate > TimeSpan.FromSeconds(idxResStaminaSpeedNow.duration * staminaNumMax)) {
                // 現在時刻から考えて増減の余地があるだけ増減
                elapsedSeconds = idxResStaminaSpeedNow.duration * staminaNumMax;
            }
            else {
                // Within the cap the whole gap counts; above it the gap is cut to
                // duration*staminaNumMax, so the loop never runs more than the slot count.
                elapsedSeconds = tsFromLastDate.TotalSeconds;
            }

            // Example: duration 600s, 5 slots, 2 hearts, last supply 1900s ago, giving 1900/600 =
            // 3 hearts, so the slots are full and 100s are left over.
            if (elapsedSeconds >= idxResStaminaSpeedNow.duration) {
                // 最終ハート供給日時から経過した回数分回す
                int cnt = (int)(elapsedSeconds / idxResStaminaSpeedNow.duration);
                // 最大ハート回数を超えてしまったらそこまでにする(これが最大超えなくても今度は最大値制限に)
                if (cnt + staminaNum > staminaNumMax) {
                    // Limits the catch-up to the empty slots.
                    cnt = staminaNumMax - staminaNum;
                }

                // Each pass steps lastSuplyDate forward by one duration rather than jumping to
                // now, so each heart gets a back-dated birth time and the spare seconds carry
                // over.
                for (int i = 0; i < cnt; i++) {
                    // ハート1個分、供給
                    lastSuplyDate += TimeSpan.FromSeconds(idxResStaminaSpeedNow.duration);
                    // 供給し、誕生日更新
                    // この時点で新しいハートとなっているのでGrowHeart不要
                    int supID = Supply(lastSuplyDate);
                    // 一日に一個回復だと誕生日が24時間空いてしまい、
                    // その間が満タンボーナスをもらえない。
                    heartDatas[supID].birthDate = lastSuplyDate; // 供給誕生日
                    // Supply set a fresh value; this recomputes it from the back-dated birth, so
                    // hearts owed long ago come back partly or fully grown.
                    heartDatas[supID].dpValue = heartDatas[supID].GetDpValueByTime();
                }

                if (staminaNum >= staminaNumMax) {
                    // 複数ハートがもらえるデバイスがあった時に、
                    // 単位時間超えのoverdurationが定数スタミナハート分経過するかもしれないので
                    timeFromLastDate = (dtnow - lastSuplyDate).TotalSeconds;
                }
                else {
                    // Seconds since the last back-dated supply; UpdateTimer keeps counting from
                    // here toward the next heart.
                    timeFromLastDate = (dtnow - lastSuplyDate).TotalSeconds;
                }
            }
            else {
                // Less than one duration has passed, so no heart is added and the partial time is
                // kept.
                timeFromLastDate = tsFromLastDate.TotalSeconds;
            }
        }
        else {
            // 最大のとき、最終ハート供給日時は現在時刻一致してなければならない！
            lastSuplyDate = dtnow;
            // When full, the clock restarts at now, so the next empty slot waits a whole duration.
            timeFromLastDate = 0;
        }

        // Stores the catch-up result at once.
        SaveMgr.Save(false);
    }
    /// <summary>
    /// タイマー更新
    /// ※Startで呼ぶ想定
    /// </summary>
    public int UpdateTimer()
    {
        // Frame time from RealTime, added only while a slot is free; when full the timer does not
        // advance.
        float dtime = RealTime.deltaTime;

        // 経過時間算出
        if (staminaNum < staminaNumMax) {
            timeFromLastDate += dtime;

            // Example: duration 600s and durationFever 300s mean fever mode supplies twice as
            // often.
            float duration = isFeverMode ? idxResStaminaSpeedNow.durationFever : idxResStaminaSpeedNow.duration;
            if (timeFromLastDate >= duration) {	// 3項目で調整したstaminaduration(1ハート供給時間)に達したら
                                                // ハート1個分、供給
                DateTime dt = DateTime.UtcNow;
                // 供給し、誕生日更新
                int id = Supply(dt);
                // Returns the filled slot so the caller can show the new heart; -1 means nothing
                // was added.
                return id;
            }
        }
        return -1;
    }
    /// <summary>
    /// ラックにより、全回復する
    /// </summary>
    public bool FullSupplyByLuck() {
        // The cost comes from the staminaMaxLv row; the StatusMgr luckNum setter takes it from
        // bought luck first, then free luck.
        if (SingletonMonoBehaviour<StatusMgr>.Instance.luckNum >= idxResStaminaMax[staminaMaxLv].supplyCost) {
            SingletonMonoBehaviour<StatusMgr>.Instance.luckNum -= idxResStaminaMax[staminaMaxLv].supplyCost;
            FullSupply(true);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Twitterに投稿したことによる回復が可能かどうか
    /// </summary>
    public bool isSupplyByTwitter {
        // Compares local calendar days, so this recovery is allowed once per local day.
        get { return DateTime.Today != lastTweetDate; }
    }
    /// <summary>
    /// Twitterによる回復
    /// </summary>
    public void FullSupplyByTwitter() {
        lastTweetDate = DateTime.Today;
        Debug.Log ("lastTweetDate = "+lastTweetDate);
        FullSupply(true);
    }
    /// <summary>
    /// ハートを全回復する
    /// </summary>
    public void FullSupply(bool isMax) {
        // The count is taken before the loop, because each Supply raises staminaNum.
        int cnt = staminaNumMax - staminaNum;
        lastSuplyDate = DateTime.UtcNow;

        for (int i = 0; i < cnt; ++i) {
            // Each call fills the lowest empty slot and saves.
            Supply(lastSuplyDate, isMax);
        }

        if (isMax)
        {
            // Runs on every slot, so hearts already there are also raised to full growth.
            for (int i = 0; i < staminaNumMax; i++)
            {
                GrowHeartImmidiate(i);
            }
        }
        SaveMgr.Save(false);
    }
    /// <summary>
    /// 指定の最大ポイントで増殖した状態にする
    /// ※ハートを増やすわけではないです
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void GrowHeartImmidiate(int id)
    {
        // In fever mode the costume fever bonus takes the place of dpValueBig.
        int bonus = SingletonMonoBehaviour<StaminaMgr>.Instance.isFeverMode ?
            SingletonMonoBehaviour<CostumeMgr>.Instance.feverDpBonus : idxResStaminaSpeedNow.dpValueBig;

        // Never lowers a heart's value; it only raises it to the bonus.
        if (bonus > heartDatas[id].dpValue)
            heartDatas[id].dpValue = bonus;

        heartDatas[id].isMax = true;
    }
    /// <summary>
    /// タップしても大とさせるフィーバー中かどうかに応じて
    /// </summary>
    /// <param name="isMax">If set to <c>true</c> is max.</param>
    public int Supply(DateTime dateTime, bool isMax=false) {
        int suppliedIndex = -1;
        // With no empty slot nothing changes, nothing is saved and -1 is returned.
        if (staminaNum < staminaNumMax) {
            for (int i = 0; i < staminaNumMax; i++) {
                // Takes the lowest free index, so hearts fill slots from 0 upward.
                if (!heartDatas[i].isActive) {
                    heartDatas[i].birthDate = dateTime;
                    heartDatas[i].isActive = true;
                    // Fever forces a full-grown heart with the costume bonus, whatever isMax is.
                    if (isFeverMode) {
                        heartDatas[i].isMax = true;
                        heartDatas[i].dpValue = SingletonMonoBehaviour<CostumeMgr>.Instance.feverDpBonus;
                    }
                    else {
                        heartDatas[i].isMax = isMax;
                        heartDatas[i].dpValue = isMax ? idxResStaminaSpeedNow.dpValueBig : idxResStaminaSpeedNow.dpValueSmall;
                    }
                    suppliedIndex = i;
                    break;
                }
            }
            // ハート最終供給時間リセット
            timeFromLastDate = 0;
            // Moves the supply clock to this heart's time, which WakeTimer relies on when it
            // passes the back-dated time.
            lastSuplyDate = dateTime;

            SaveMgr.Save(false);
        }

        return suppliedIndex;
    }
    /// <summary>
    /// ハートを収穫する
    /// </summary>
    public int CollectHeart(int id) {
        // A negative id or an empty slot gives 0 with no change.
        if (id >= 0 && heartDatas[id].isActive) {
            // DPを加算
            int val = heartDatas[id].dpValue;
            // StatusMgr.AddDp clamps the total to the range 0 to DP_NUM_MAX.
            SingletonMonoBehaviour<StatusMgr>.Instance.AddDp(val);
            // 収穫して枯らす
            heartDatas[id].isActive = false;
            heartDatas[id].isMax = false;
            // dpValue is left in place; the next Supply overwrites it.
            heartDatas[id].birthDate = DateTime.MaxValue;
            lastTouchDate = DateTime.UtcNow;

            SaveMgr.Save(false);
            return val;
        }
        return 0;
    }
    /// <summary>
    /// ハートの個数の最大値のレベルが上がる
    /// ハート最大数はもう上がらない
    /// </summary>
    internal bool StaminaMaxLvUp() {
        // Always refuses, which keeps the slot count fixed at row 0.
        return false;
    }

    /// <summary>
    /// ハートの増加量の増加レベルがあげられるかどうか？
    /// </summary>
    /// <returns></returns>
    public bool IsStaminaSpeedLvUp() {
        // Example: at level 0 with three speed rows, row 1's requireCostumeNum decides; at level 2
        // there is no next row and the result is false.
        if (staminaSpeedLv + 1 < idxResStaminaSpeed.Length)
        {
            // コスチューム数のチェック ラックは考慮しない
            return SingletonMonoBehaviour<CostumeMgr>.Instance.costumeNum >= idxResStaminaSpeed[staminaSpeedLv + 1].requireCostumeNum;
        }
        return false;
    }

    /// <summary>
    /// ハートの増加量の増加レベルが上がる
    /// </summary>
    public bool StaminaSpeedLvUp() {
        if (IsStaminaSpeedLvUp()) {
            staminaSpeedLv++;
            SaveMgr.Save(false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 何回、タップしたか？
    /// </summary>
    public void AddTapCount()
    {
        // Stops counting at int.MaxValue instead of wrapping to a negative value.
        if (totalTapCount < int.MaxValue)
        {
            totalTapCount++;
            Debug.Log("tapCount = " + totalTapCount);
        }
    }
    /// <summary>
    /// 総タップ回数取得 アウトゲーム用
    /// gotapフラグの配布コスチュームを消すのに使うのでアウトゲーム部分に残す
    /// </summary>
    /// <returns></returns>
    public int getTapCount() {
        return totalTapCount;
    }
    /// <summary>
    /// タップカウントをクリア
    /// </summary>
    public void clearTapCount()
    {
        totalTapCount = 0;
    }
    /// <summary>
    /// 満タンになるまでの時間を算出
    /// </summary>
    /// <returns></returns>
    public long GetSecondsUntilMax()
    {
        // Result is in whole seconds; growTime is truncated to long.
        long remTime = 0;
        int remCount = staminaNumMax - staminaNum;

        // ハートが空いてる場合
        if (remCount > 0)
        {
            // 空いてる数 * 更新感覚 + 成長時間
            remTime = (long)(idxResStaminaSpeedNow.duration * remCount + idxResStaminaSpeedNow.growTime);
        }
        // ハートが埋まってる場合
        else
        {
            // Finds the newest heart that is still growing: active, not isMax, and below
            // dpValueBig.
            int lastBirth = -1;
            DateTime maxDate = DateTime.MinValue;

            // 最大生誕時間探し
            for (int i = 0; i < staminaNumMax; i++)
            {
                // 有効なハートじゃない
                if (!heartDatas[i].isActive)
                    continue;
                // 最大値は無視
                if (heartDatas[i].isMax)
                    continue;
                // 収穫大は無視
                if (heartDatas[i].dpValue >= SingletonMonoBehaviour<StaminaMgr>.Instance.idxResStaminaSpeedNow.dpValueBig)
                    continue;
                // 最大値
                if (heartDatas[i].birthDate > maxDate)
                {
                    lastBirth = i;
                    maxDate = heartDatas[i].birthDate;
                }
            }

            // 成長してるハートが無いため0を返す
            if (lastBirth == -1)
                return 0;

            // 最終生誕時間からの経過時間を計算
            double elapsedTime = (DateTime.UtcNow - heartDatas[lastBirth].birthDate).TotalSeconds;
            // Growth time left for that newest heart, cut to 0 if it has already passed.
            remTime = (long)idxResStaminaSpeedNow.growTime - (long)elapsedTime;
            // マイナスはありえねー
            if (remTime < 0)
                remTime = 0;
        }

        return remTime;
    }

    /// <summary>
    /// バックアップ情報の取得 (情報の保存)
    /// </summary>
    /// <param name="obj"></param>
    public void SaveBackupKiiData(KiiObject obj) {
        // 以下は、本人端末上においてアクセスを禁止するパラメータ (読み込む際は全クリアで引継ぐ)
        obj["isEnableStaminaNotice"] = isEnableStaminaNotice;
        // Only these two values reach the cloud backup from this class.
        obj["staminaSpeedLv"] = staminaSpeedLv;
    }

    /// <summary>
    /// バックアップ情報の取得 (情報の読み取り)
    /// </summary>
    /// <param name="obj"></param>
    internal void LoadBackupKiiData(KiiObject obj, ref SaveData saveData) {
        // 以下は、本人端末上においてアクセスを禁止するパラメータ (読み込む際は全クリアで引継ぐ)
        isEnableStaminaNotice = (bool)obj["isEnableStaminaNotice"];
        // The cloud values are cast directly to bool and int.
        staminaSpeedLv = (int)obj["staminaSpeedLv"];

        // Writes all current state, not just the two restored values, into the caller's SaveData.
        Save(ref saveData);
    }
}
