/*
 * Keeps the player's costume state in a singleton that survives scene loads: which of the
 * COSTUME_NUM_MAX costumes are unlocked, which one is worn, and which one a challenge is being
 * played for. Per-costume settings are read once from the costume table. Each difficulty-dependent
 * property picks the normal column while the challenge costume is locked and the Hard column once
 * it is unlocked. OpenPeepHole records each hole opened during a challenge; reaching correctNumMax
 * unlocks or re-clears the costume, sets StaminaMgr's fever flags and switches to that costume.
 * State moves to and from SaveData through Format, Save and Load, and to and from a cloud backup
 * object as a flag string.
 */
using UnityEngine;
using System;
using IdxResCS;

/// <summary>
/// コスチューム管理
/// </summary>
public class CostumeMgr : SingletonMonoBehaviour<CostumeMgr>
{
	//-----------------------------------------------------
	// 定義
	//-----------------------------------------------------
	/// <summary>
	/// 孔の数
	/// </summary>
	public static readonly int HOLE_NUM_MAX = 99;
	/// <summary>
	/// 最大コスチューム数
	/// </summary>
	public static readonly int COSTUME_NUM_MAX = 8;
	/// <summary>
	/// 最大コスチューム選択肢数
	/// </summary>
	public static readonly int COSTUME_OPTION_MAX = 3;
	/// <summary>
	/// 孔レベル最大値
	/// </summary>
	public static readonly int HOLE_LEVEL_MAX = 3;
	/// <summary>
	/// コスチュームリスト
	/// </summary>
	private IdxRes_Costume[] m_idxResCostumes;
	/// <summary>
	/// Loaded on first access and then cached. Each table row contributes its first record, so
	/// index i is the costume id that every lookup in this class uses.
	/// </summary>
	public IdxRes_Costume[] idxResCostumes 
	{
		get
		{
			if ( m_idxResCostumes == null ) {
				File<IdxRes_Costume> file = new File<IdxRes_Costume>( "IdxRes/IdxRes_Costume" );
				m_idxResCostumes = new IdxRes_Costume[file.Count];
				for( int i=0; i<m_idxResCostumes.Length; i++ ) {
					m_idxResCostumes[i] = file[i][0];
				}
			}
			return m_idxResCostumes;
		}
	}
	
	//-----------------------------------------------------
	// インナークラス
	//-----------------------------------------------------
	/// <summary>
	/// コスチューム情報クラス
	/// </summary>
	[Serializable]
	public class CostumeData
	{
		/// <summary>
		/// 穴の成功数
		/// </summary>
		public int holeNum;
		
		/// <summary>
		/// 開けた穴のidのリスト
		/// </summary>
		public int[] holeId = new int[CostumeMgr.HOLE_NUM_MAX];
		
		/// <summary>
		/// このコスチュームを解放しているかどうか
		/// </summary>
		public bool isAcquired;
		
		/// <summary>
		/// このコスチュームで最後に穴開けに成功した日付
		/// </summary>
		public System.DateTime lastSuccessDate = new System.DateTime(2000,1,1);
		
		//---------------------------
		// constructor
		//---------------------------
		public CostumeData()
		{
			// A new record starts locked, with no holes and room for HOLE_NUM_MAX hole ids. Its
			// lastSuccessDate starts at a fixed early date, so an unlocked costume's hard
			// challenge is open until its first hard clear.
			isAcquired = false;
		}
	}
	
	//-----------------------------------------------------
	// メンバ変数
	//-----------------------------------------------------
	/// <summary>
	/// コスチューム情報リスト
	/// </summary>
	private CostumeData[] m_costumeDatas;
	
	//-----------------------------------------------------
	// プロパティ
	//-----------------------------------------------------
	public CostumeMgr.CostumeData[] costumeDatas
	{ 
		get {
			// Creates COSTUME_NUM_MAX empty records on first use, so callers can index the array
			// before Format or Load has run.
			if( m_costumeDatas == null ) {
				m_costumeDatas = new CostumeMgr.CostumeData[COSTUME_NUM_MAX];
				// The loop reads the property, which now returns the array just assigned instead
				// of recursing.
				for( int i=0; i<costumeDatas.Length; i++ ) {
					m_costumeDatas[i] = new CostumeMgr.CostumeData();
				}
			}
			return m_costumeDatas;
		}
		private set {
			m_costumeDatas = value;
		}
	}
	// 現在選択中のid
	public int costumeId {
		// The worn costume. ChangeCostume writes it only for an unlocked costume; Load and
		// LoadBackupKiiData also write it. feverLimitTime and feverDpBonus read it.
		get;
		private set;
	}
	// 現在選択中の選択肢id
	public int optionId {
		get;
		private set;
	}
	// コストューム選択シーンで開くコスチュームのid
	public int costumeIdAct {
		// The challenge target. OpenPeepHole and every difficulty property below index by it. It
		// is set by ChangeCostume for a locked costume or by SetCostumeIdAct.
		get;
		private set;
	}
	// コストューム選択シーンで開く選択肢のid
	public int optionIdAct {
		get;
		private set;
	}
	
	/// <summary>
	/// 獲得済みのコスチューム総数
	/// </summary>
	public int costumeNum {
		get {
			// Recounted on every read. For example, with costumes 0 and 3 unlocked it returns 2,
			// which OpenPeepHole logs as "02".
			int cnt = 0;
			for( int j=0; j<CostumeMgr.COSTUME_NUM_MAX; j++ ) {
				if( costumeDatas[j].isAcquired ) {
					cnt++;
				}
			}
			return cnt;
		}
	}
	
	//-----------------------------------------------------
	// データセーブ・ロード関連
	//-----------------------------------------------------
	/// <summary>
	/// セーブデータの初期化
	/// </summary>
	/// <param name="dat">Dat.</param>
	public void Format( ref CostumeMgr.SaveData dat )
	{
		// The caller's object is replaced, not cleared, so all earlier contents are lost. The
		// fresh SaveData has costume and option id 0, and only costume 0 is unlocked before Load
		// copies it into the working state.
		dat = new CostumeMgr.SaveData();
		
		// 基本コスチュームは最初から開放する
		dat.costumeDatas[0].isAcquired = true;
		
		// セーブデータをワークに反映
		Load( dat );
	}
	
	// 現在のデータを外部に保存する
	public void Save( ref CostumeMgr.SaveData dat )
	{
		// Writes into the caller's existing SaveData, whose costumeDatas must hold at least
		// COSTUME_NUM_MAX entries. Only each costume's unlock flag and last success date are
		// copied, so hole progress is not stored.
		dat.costumeId = costumeId;
		dat.optionId = optionId;
		for( int i=0; i<costumeDatas.Length; i++ ) {
			dat.costumeDatas[i].isAcquired = costumeDatas[i].isAcquired;
			dat.costumeDatas[i].lastSuccessDate = costumeDatas[i].lastSuccessDate;
		}
	}
	
	// 外部のデータを読み込む
	public void Load( CostumeMgr.SaveData dat )
	{
		// Every working record is rebuilt rather than overwritten, so holeNum and holeId start
		// empty after a load. Only the unlock flag and last success date come from the save.
		costumeId = dat.costumeId;
		optionId = dat.optionId;
		for( int i=0; i<costumeDatas.Length; i++ ) {
			costumeDatas[i] = new CostumeMgr.CostumeData();
			costumeDatas[i].isAcquired = dat.costumeDatas[i].isAcquired;
			costumeDatas[i].lastSuccessDate = dat.costumeDatas[i].lastSuccessDate;
		}
	}
	
	/// <summary>
	/// セーブデータ構造体
	/// </summary>
	[Serializable]
	public class SaveData
	{
		/// <summary>
		/// セーブしてる着用中のコスチュームのid
		/// </summary>
		public int costumeId = 0;
		
		/// <summary>
		/// セーブしてる選択中の選択肢のid
		/// </summary>
		public int optionId = 0;
		
		/// <summary>
		/// コスチューム情報リスト
		/// </summary>
		public CostumeMgr.CostumeData[] costumeDatas = new CostumeMgr.CostumeData[CostumeMgr.COSTUME_NUM_MAX];
		
		/// <summary>
		/// constructor
		/// </summary>
		public SaveData()
		{
			// Each slot gets its own CostumeData, so Save and Load can index all COSTUME_NUM_MAX
			// entries without null checks.
			costumeId = 0;
			optionId = 0;
			for( int i=0; i<costumeDatas.Length; i++ ) {
				costumeDatas[i] = new CostumeMgr.CostumeData();
			}
		}
	}
	
	//-----------------------------------------------------
	// メンバー関数
	//-----------------------------------------------------
	/// <summary>
	/// override Awake
	/// </summary>
	protected override void Awake()
	{
		// Only an instance accepted by CheckInstance is kept across scenes and initializes itself
		// and GameMgr.
		if ( CheckInstance() ) {
			DontDestroyOnLoad(gameObject);
			
			Initialize( false );
			
			// GameMgrもInitializeしておく
			SingletonMonoBehaviour<GameMgr>.Instance.Initialize( false );
		}
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="isForce"></param>
	private bool isInitialized = false;
	public void Initialize( bool isForce = false )
	{
		// Only sets the flag. isForce merely lets it be set again, so repeated calls have no
		// further effect.
		if ( !isInitialized || isForce ) {
			isInitialized = true;
		}
	}
	
	/// <summary>
	/// 指定したコスチュームを獲得済みにする
	/// </summary>
	/// <param name="_costumeId">
	/// A <see cref="System.Int32"/>
	/// </param>
	public void AcquireCostume( int _costumeId )
	{
		// Saved immediately through SaveMgr. An id outside 0 to COSTUME_NUM_MAX-1 throws
		// IndexOutOfRangeException.
		costumeDatas[_costumeId].isAcquired = true;
		SaveMgr.Save();
	}
	
	/// <summary>
	/// 指定したコスチュームに変更する
	/// </summary>
	/// <param name="_costumeId">
	/// A <see cref="System.Int32"/>
	/// </param>
	public void ChangeCostume( int _costumeId, int _optionId = 0 )
	{
		// An unlocked costume becomes the worn one and is saved. A locked costume is not worn; it
		// only becomes the challenge target, and the option ids stay unchanged.
		if ( costumeDatas[_costumeId].isAcquired ) {
			costumeId = _costumeId;
			optionId = _optionId;
			SaveMgr.Save();
		}
		else {
			costumeIdAct = _costumeId;
		}
	}
	
	public void SetCostumeIdAct( int cosId, int optId=0 )
	{
		// Sets the challenge target directly, without the unlock check or the save that
		// ChangeCostume performs.
		costumeIdAct = cosId;
		optionIdAct = optId;
	}
	
	/// <summary>
	/// 穴開け成功時の処理
	/// </summary>
	/// <param name="holeId">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <param name="pos">
	/// A <see cref="Vector3"/>
	/// </param>
	internal void OpenPeepHole (int holeId, Vector3 pos)
	{
		// Both lookups use costumeIdAct, so the target must be set before the challenge's first
		// hole.
		CostumeData costumeData = costumeDatas [costumeIdAct];
		IdxRes_Costume costume = idxResCostumes [costumeIdAct];
		
		// 開けた穴をメモリる
		int oldNum = costumeData.holeNum;
		// The new id is stored at the old count before the count grows. For example, with holeNum
		// 2 the id goes into holeId[2] and holeNum becomes 3.
		costumeDatas[costumeIdAct].holeNum++;
		costumeDatas[costumeIdAct].holeId[oldNum] = holeId;
		
		// コスチューム確定
		if( costumeDatas[costumeIdAct].holeNum >= correctNumMax ) {
			// Re-clearing an unlocked costume stamps today's date, which IsPlayableChallenge uses
			// to block another hard run on it until tomorrow. It also marks the coming fever as
			// Hard.
			if ( costumeDatas[costumeIdAct].isAcquired ) {
				costumeDatas[costumeIdAct].lastSuccessDate = DateTime.Today;
				SingletonMonoBehaviour<StaminaMgr>.Instance.isFeverModeHard = true;
				MELTATECUnityPlugins.trackEvent( "チャレンジ", (idxResCostumes[costumeIdAct].costumeName + "_Hard"), "成功" );
			}
			else {
				// A first clear unlocks and saves the costume, and the fever uses normal values.
				// costumeNum already counts this costume when it is logged.
				AcquireCostume( costumeIdAct );
				SingletonMonoBehaviour<StaminaMgr>.Instance.isFeverModeHard = false;
				MELTATECUnityPlugins.trackEvent( "チャレンジ", idxResCostumes[costumeIdAct].costumeName, "成功" );
				MELTATECUnityPlugins.trackEvent( "コスチューム", "オープン数", costumeNum.ToString("D2") );
			}
			// The costume is unlocked in both branches, so this always wears it with option 0 and
			// saves.
			ChangeCostume( costumeIdAct, 0 );
			SingletonMonoBehaviour<StaminaMgr>.Instance.isFeverTrigger = true;
		}
		
		// Saves after every hole, not only when the costume is completed.
		SaveMgr.Save();
	}
	
	/// <summary>
	/// コスチュームidの接尾辞を返す
	/// </summary>
	/// <param name="cosId">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <param name="optionId">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.String"/>
	/// </returns>
	public static string GetCostumeIdSuffix( int cosId, int optionId=0 )
	{
		// Ids from 100 up are treated as options of costume 0. For example, 100 gives option 1 and
		// 101 gives option 2.
		if ( cosId >= 100 ) {
			optionId = cosId-99;
			cosId = 0;
		}
		
		// Produces a two-digit id, with an _S option suffix only for costume 0. For example, (3)
		// gives "03", and both (0,2) and (101) give "00_S2".
		string str = cosId.ToString("D2");
		if ( cosId == 0 ) {
			str += "_S" + optionId.ToString("D1");
		}
		
		return str;
	}
	
	public int correctNumMax {
		get {
			// Like the challenge properties below, this uses the normal column while the target is
			// locked and the Hard column after it is unlocked, so its result changes the moment a
			// first clear unlocks it.
			return ( !costumeDatas[costumeIdAct].isAcquired ) ? idxResCostumes[costumeIdAct].correctNum : idxResCostumes[costumeIdAct].correctNumHard;
		}
	}
	public int[] correctNumOfDifficulty {
		get {
			return ( !costumeDatas[costumeIdAct].isAcquired ) ? idxResCostumes[costumeIdAct].correctNumOfDifficulty : idxResCostumes[costumeIdAct].correctNumOfDifficultyHard;
		}
	}
	public int limitTime {
		get {
			return ( !costumeDatas[costumeIdAct].isAcquired ) ? idxResCostumes[costumeIdAct].limitTime : idxResCostumes[costumeIdAct].limitTimeHard;
		}
	}
	public int priceContinue {
		get {
			return ( !costumeDatas[costumeIdAct].isAcquired ) ? idxResCostumes[costumeIdAct].priceContinue : idxResCostumes[costumeIdAct].priceContinueHard;
		}
	}
	public int priceHint {
		get {
			return ( !costumeDatas[costumeIdAct].isAcquired ) ? idxResCostumes[costumeIdAct].priceHint : idxResCostumes[costumeIdAct].priceHintHard;
		}
	}
	
	public int feverLimitTime {
		get {
			// Unlike the challenge properties, fever values come from the worn costume and are
			// chosen by StaminaMgr's isFeverModeHard. OpenPeepHole sets that flag just before
			// switching to the cleared costume.
			return ( !SingletonMonoBehaviour<StaminaMgr>.Instance.isFeverModeHard ) ? idxResCostumes[costumeId].feverLimitTime : idxResCostumes[costumeId].feverLimitTimeHard;
		}
	}
	public int feverDpBonus {
		get {
			return ( !SingletonMonoBehaviour<StaminaMgr>.Instance.isFeverModeHard ) ? idxResCostumes[costumeId].feverDpBonus : idxResCostumes[costumeId].feverDpBonusHard;
		}
	}
	
	public int priceChallenge {
		get {
			return ( !costumeDatas[costumeIdAct].isAcquired ) ? idxResCostumes[costumeIdAct].price : idxResCostumes[costumeIdAct].priceHard;
		}
	}
	
	/// <summary>
	/// 指定のコスチュームにチャレンジできるかを返す
	/// </summary>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	public bool IsPlayableChallenge( int id )
	{
		// 獲得済み
		if ( costumeDatas[id].isAcquired ) {
			// An unlocked costume needs enough dp for the Hard price and a last hard clear before
			// today, which allows at most one hard clear per day. A locked costume only needs the
			// normal price.
			return (SingletonMonoBehaviour<StatusMgr>.Instance.dpNum >= SingletonMonoBehaviour<CostumeMgr>.Instance.idxResCostumes[id].priceHard
			        && costumeDatas[id].lastSuccessDate < DateTime.Today );
		}
		
		// 未獲得
		return SingletonMonoBehaviour<StatusMgr>.Instance.dpNum >= SingletonMonoBehaviour<CostumeMgr>.Instance.idxResCostumes[id].price;
	}
	

	//-----------------------------------------------------
	// データセーブ・ロード関連 (クラウドバックアップ)
	//-----------------------------------------------------
	/// <summary>
	/// 現在のデータをバックアップ用オブジェクトに反映
	/// </summary>
	public void SaveBackupKiiData(KiiCorp.Cloud.Storage.KiiObject obj) {
        // Encodes one character per costume in id order. For example, costumes 0 and 2 unlocked
        // give "10100000". Option ids, dates and hole progress are left out.
        string flags = string.Empty;
        for (int j = 0; j < CostumeMgr.COSTUME_NUM_MAX; j++) {
            flags += costumeDatas[j].isAcquired ? '1' : '0';
        }

        obj["CostumeMgr.flags"] = flags;        
        obj["costumeId"] = costumeId;
    }
	
	/// <summary>
	/// バックアップ用オブジェクトのデータをセーブデータに反映
	/// </summary>
	internal void LoadBackupKiiData(KiiCorp.Cloud.Storage.KiiObject obj, ref SaveData saveData ) {
        // One flag is read per character, so the string's length decides how many records change;
        // records past its end keep their current flag.
        string flags = (string)obj["CostumeMgr.flags"];
        for (int j = 0; j < flags.Length; j++) {
            costumeDatas[j].isAcquired = flags[j] == '1' ? true : false;
        }

        // Save then copies the restored state into the caller's SaveData, so optionId and the
        // dates come from the current working state.
        costumeId = (int)obj["costumeId"];
        Save(ref saveData);
    }

}
