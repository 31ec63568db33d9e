using UnityEngine;
using System;
using KiiCorp.Cloud.Storage;

/// <summary>
/// 状態マネージャ
/// </summary>
public class StatusMgr : SingletonMonoBehaviour<StatusMgr>
{
    /// <summary>
    /// ステータス定数
    /// </summary>
    public static readonly int DP_NUM_MAX = 999999999;
    /// <summary>
    /// dpPlus never exceeds this value, even if the tap master has more rows.
    /// </summary>
    public static readonly int DP_PLUS_MAX = 5;
    /// <summary>
    /// Buying luck is offered only while total luck, bought plus free, is below this.
    /// </summary>
    public static readonly int AVAILABLE_BUY_LUCK_NUM = 1000;
    public static readonly int USER_ID_LENGTH = 36;
    public static readonly int USER_PASSWORD_LENGTH = 8;
    /// <summary>
    /// ドキ回数の最大段階マスタ
    /// </summary>
    public IdxResCS.IdxRes_Status[] idxResStatus;

    #region プロパティ変数
    /// <summary>
    /// 有料のラック所持数
    /// </summary>
    private int m_luckNumBought = 0;
    /// <summary>
    /// 無料のラック所持数
    /// </summary>
    private int m_luckNumFree = 0;
    /// <summary>
    /// 金閲覧可能かどうか
    /// </summary>
    public bool isConfirmedAge = false;
    /// <summary>
    /// 同意確認たかどうか
    /// </summary>
    public bool isConfirmedAgreement = false;
    /// <summary>
    /// レビュー完了または拒否したかどうか
    /// </summary>
    public bool isReviewed = false;
    /// <summary>
    /// ユーザID
    /// </summary>
    public char[] userId = new char[USER_ID_LENGTH];
    /// <summary>
    /// ユーザ・パスワード
    /// </summary>
    public char[] userPassword = new char[USER_PASSWORD_LENGTH];
    /// <summary>
    /// タップDP上昇値段階マスタ
    /// </summary>
    private IdxResCS.IdxRes_TapDpPlus[] m_idxResTapDpPlus = null;   // Inspectorからアタッチできない(゚д゚#)
    #endregion

    #region プロパティ
    /// <summary>
    /// 保存状態
    /// </summary>
    [Serializable]
    public class SaveData {
        public int luckNumBought;
        public int luckNumFree;
        public int dpNum;
        public bool isConfirmedAge;
        public bool isConfirmedAgreement;
        public bool isReviewed;
        public char[] userId = new char[USER_ID_LENGTH];			// 初期値がnullだと値が見つからず代入に失敗する
        public char[] userPassword = new char[USER_PASSWORD_LENGTH];   // バックアップをとるようになッタンデ

        public SaveData() {
            luckNumBought = 0;
            luckNumFree = 0;
            dpNum = 0;
            isConfirmedAge = false;
            isConfirmedAgreement = false;
            userId = string.Empty.ToCharArray();
            userPassword = string.Empty.ToCharArray();
        }
    }
    /// <summary>
    /// 保存状態
    /// </summary>
    [Serializable]
    public class SaveDataBackup
    {
        public int luckNumBought;
        public int luckNumFree;
        public int dpNum;
        public bool isConfirmedAgreement;
        public bool isReviewed;
        public char[] userId = new char[USER_ID_LENGTH];			// 初期値がnullだと値が見つからず代入に失敗する
        public char[] userPassword = new char[USER_PASSWORD_LENGTH];   // バックアップをとるようになッタンデ

        public SaveDataBackup(SaveData dat)
        {
            // Only dpNum and userId carry over, with userId sharing the same array. The password
            // is cleared so it never enters the backup, and luck and flags stay at their defaults.
            dpNum = dat.dpNum;
            userId = dat.userId;
            userPassword = string.Empty.ToCharArray();
        }
    }

    /// <summary>
    /// ラックの所持数
    /// </summary>
    public int luckNum {
        get {
            return m_luckNumBought + m_luckNumFree;
        }
        set {
            Debug.Log("luckNum(f,b) = " + luckNum + "(" + m_luckNumFree + "+" + m_luckNumBought + ") -> " + value);
            // Raising the total adds only to free luck. Lowering it takes from bought luck first,
            // then the remainder from free. Example: bought 5, free 3, set to 2 makes bought -1,
            // so free drops to 2 and bought to 0. A negative target only logs an error and leaves
            // both balances unchanged.
            if (value >= luckNum) {
				// 増やす場合は無料分を増やす
				m_luckNumFree = value - m_luckNumBought;
			} else if (value < luckNum) {
				// 減らす場合は有料分から減らす
				if (value < 0) {
					Debug.LogError ("ラックが足りません！ luckNum = " + luckNum);
				} else {
					// 引くと有料が負になる場合、負分を無料から引く
					m_luckNumBought = value - m_luckNumFree;
					if (m_luckNumBought < 0) {
						m_luckNumFree += m_luckNumBought;
						m_luckNumBought = 0;
					}
				}
			}
			// The cloud purchase count is set to the requested total.
			GameMgr.appCCloud.Purchase.SetItemCount ("meltatec_dokicos_luck", value);
			Debug.Log ("luckNum(f,b) = " + luckNum +"(" + m_luckNumFree + "+" + m_luckNumBought + ")");
		}
	}
	/// <summary>
	/// DPの所持数 ※スマフォアップの際、ドキ回数と言っていたが
	/// 正確に言うとドキ回数のすることが決まり、はしたドキ数となった DP(どっきりポイント)
	/// </summary>
	public int dpNum {
		get;
		private set;
	}
    /// <summary>
    /// タップDP上昇値段階マスタ
    /// </summary>
    public IdxResCS.IdxRes_TapDpPlus[] idxResTapDpPlus {
		get {
			if (m_idxResTapDpPlus == null) {
				IdxResCS.File<IdxResCS.IdxRes_TapDpPlus> file = new IdxResCS.File<IdxResCS.IdxRes_TapDpPlus> ("IdxRes/IdxRes_TapDpPlus");
				m_idxResTapDpPlus = new IdxResCS.IdxRes_TapDpPlus[file.Count];
				for (int i = 0; i < m_idxResTapDpPlus.Length; i++) {
					m_idxResTapDpPlus [i] = file [i] [0];
				}
			}
			return m_idxResTapDpPlus;
		}
	}
	/// <summary>
	/// タップDP上昇値の段階
	/// 1ハート増えさせるごとに１づつ上がるのは(idxResStaminaMax)変わらない。
	/// ただ、tapDpPlus毎にidxResStaminaMaxの必要値が同じものと違うものがあるので、
	/// やはり分けた方がいいと思う
	/// </summary>
	public int dpPlus {
		get;
		private set;
	}
	#endregion

	#region セーブ系
	/// <summary>
	/// 保存状態の初期化
	/// </summary>
	/// <param name="dat">Dat.</param>
	public void Format(ref SaveData dat) {
		dat = new SaveData ();

		Load(dat);
	}

	/// <summary>
	/// 保存状態の保存
	/// </summary>
	/// <param name="dat">Dat.</param>
	public void Save(ref SaveData dat) {
		dat.luckNumBought = m_luckNumBought;
		dat.luckNumFree = m_luckNumFree;
		dat.dpNum = dpNum;
		dat.isConfirmedAge = isConfirmedAge;
		dat.isConfirmedAgreement = isConfirmedAgreement;
		dat.isReviewed = isReviewed;
		// userId and userPassword share arrays with dat rather than being copied.
		dat.userId = userId;
		dat.userPassword = userPassword;
	}

	/// <summary>
	/// 保存状態の読み込み
	/// </summary>
	/// <param name="dat">Dat.</param>
	public void Load(SaveData dat) {
		m_luckNumBought = dat.luckNumBought;
		m_luckNumFree = dat.luckNumFree;
		dpNum = dat.dpNum;
		isConfirmedAge = dat.isConfirmedAge;
		isConfirmedAgreement = dat.isConfirmedAgreement;
		isReviewed = dat.isReviewed;
		userId = dat.userId;
		userPassword = dat.userPassword;
	}
	#endregion

	#region MonoBehaviourメソッド
	protected override void Awake() {
		if(CheckInstance() == true) {
			DontDestroyOnLoad(gameObject);
			// The status master loads before GameMgr initialization runs.
			Initialize();
			SingletonMonoBehaviour<GameMgr>.Instance.Initialize(false);
		}
	}
	#endregion

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="isForce">If set to <c>true</c> is force.</param>
	private bool isInitialized = false;
	public void Initialize(bool isForce=false) {
		// isInitialized is per instance here, and isForce reloads the status master.
		if(isInitialized == false || isForce) {
			IdxResCS.File<IdxResCS.IdxRes_Status> file = new IdxResCS.File<IdxResCS.IdxRes_Status> ("IdxRes/IdxRes_Status");
			idxResStatus = new IdxResCS.IdxRes_Status[file.Count];
			for (int i = 0; i < idxResStatus.Length; i++) {
				idxResStatus [i] = file [i] [0];
			}
			isInitialized = true;
		}
	}
    /// <summary>
    /// DPを増減する
    /// 減る場合はそれまでのドキ回数がマイナスになってしまう場合は
    /// 0に設定されます(マイナス首避け)
    /// </summary>
    /// <param name="dp">The DP to add; negative to spend.</param>
    internal void AddDp(int dp)
    {
        
        // The result is clamped to 0..DP_NUM_MAX, so callers may pass negative amounts to spend.
        dpNum += dp;
        if (dpNum > DP_NUM_MAX)
        {
            dpNum = DP_NUM_MAX;
        }
        // ラック制御で使われてて、マイナスだと、ラックになってしまう
        // 常時マイナス検知しないので、まずは発覚してる分だけ止める。
        if (dpNum < 0)
        {
            dpNum = 0;
        }
    }
	/// <summary>
	/// タップしたときのDPプラスレベルが上がる
	/// </summary>
	internal bool TapDpPlusLevelUp() {
		// The cost is read from the current level's row before the level increments; a level at
		// DP_PLUS_MAX or past the master's rows neither pays nor rises.
		if (dpPlus < idxResTapDpPlus.Length && dpPlus < DP_PLUS_MAX) {
			if (dpNum >= idxResTapDpPlus [dpPlus].lvupCost) {
				dpNum -= idxResTapDpPlus [dpPlus].lvupCost;
				dpPlus++;
				if(dpPlus > DP_PLUS_MAX) {
					dpPlus = DP_PLUS_MAX;
				}
				SaveMgr.Save(false);
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// ラックを加算する
	/// </summary>
	/// <param name="luckbought">Luckbought.</param>
	/// <param name="luckFree">Luck free.</param>
	public void AddLuck(int luckbought, int luckFree) {
		m_luckNumBought += luckbought;
		m_luckNumFree += luckFree;
		// Only the free amount is added to the cloud purchase count.
		GameMgr.appCCloud.Purchase.AddItemCount ("meltatec_dokicos_luck", luckFree);
    }
	/// <summary>
	/// レビューを行うかどうかの判定
	/// </summary>
	public bool IsReviewDisp() {
		// Prompt only once the player owns at least 3 costumes and has not reviewed or declined.
		if (!isReviewed && SingletonMonoBehaviour<CostumeMgr>.Instance.costumeNum >= 3) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// バックアップ情報の取得 (情報の保存)
	/// </summary>
	/// <param name="obj"></param>
	public void SaveBackupKiiData(KiiObject obj)
	{
		obj["luckNumBought"] = m_luckNumBought;
		obj["luckNumFree"]  = m_luckNumFree;
		obj["dpNum"] = dpNum;
	}

	/// <summary>
	/// バックアップ情報の取得 (情報の読み取り)
	/// </summary>
	/// <param name="obj"></param>
	internal void LoadBackupKiiData(KiiObject obj, ref SaveData saveData)
	{
		m_luckNumBought = (int)obj["luckNumBought"];
		m_luckNumFree = 0;
		// The luckNum setter puts the free luck back and sets this phone's store count to the total.
		luckNum = m_luckNumBought + (int)obj["luckNumFree"];
		dpNum = (int)obj["dpNum"];

		Save (ref saveData);
	}

	/// <summary>
	/// ラックを購入できるかどうか?
	/// </summary>
	public bool isAvailableBuyLuck {
		get { return (luckNum < AVAILABLE_BUY_LUCK_NUM); }
	}
}
