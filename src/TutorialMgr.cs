/*
 * Keeps completion flags for story events and tutorials in a bool array indexed by eFlags. It
 * copies that array to and from a serializable SaveData, and encodes it as a string of '0'/'1'
 * characters in a KiiObject backup. SetFlag marks one entry and writes the save at once.
 * GetStartableStoryEvent reads the flags together with CostumeMgr's acquisition data to pick the
 * next story to play. Load needs a SaveData whose array holds at least Max entries.
 */
using UnityEngine;

public class TutorialMgr : SingletonMonoBehaviour<TutorialMgr>
{
    /// <summary>
    /// Each value doubles as an index into the flag arrays. The named members run 0..18 in
    /// declaration order, and Max fixes the array length at 100. The Top/Bottom aliases bound the
    /// story range (0..8) and the tutorial range (9..18).
    /// </summary>
    public enum eFlags
    {
		HomePrologue,		// Home表示→ストーリー表示
		Cos01,				// チェンジ→ストーリー
		Cos02,				// チェンジ→ストーリー
		Cos03,				// チェンジ→ストーリー
		Cos04,				// チェンジ→ストーリー
		Cos05,				// チェンジ→ストーリー
		Cos06,				// チェンジ→ストーリー
		Cos07,				// チェンジ→ストーリー
		Ending,             // エンディング
        HomeFirst,          // Home上部チュートリアル
        HomeSecond,         // Home側面チュートリアル
        HomeToCostume,      // 写真立てを押下した
        CostumeFirst,       // 衣装選択画面へ
        CostumeGetFirst,    // 取得済み衣装を完全に解放
        CostumeAfterGet,    // 取得済み衣装を完全に解放の次へ
        HomeAfterFever,     // フィーバー後
        HomeLuck,           // 変身ボタンの配置移動
		HomeStaminaSuply,   // スタミナ回復
        CostumeAfterEnding, // 衣装選択画面まで行っていてエンディングも見た時へ

		Max = 100,
		Null = -1,
		EventTop = HomePrologue,			//	イベントトップ
		EventBottom = Ending,				// イベント底
		TutorialTop = HomeFirst,			// チュートリアルトップ
        TutorialBottom = CostumeAfterEnding,//  チュートリアル底
    }
    
    [System.Serializable]
    public class SaveData {
        public int dummy;
        public bool [] _flags;
        public SaveData() {
            dummy = 1;
            _flags = new bool[(int)eFlags.Max];
            for( int i=0; i<_flags.Length; i++)
                _flags[i] = false;
        }
    }

    private bool isInitialized = false;
    // チュートリアルフラグを用意
    private bool [] flags = new bool[(int)eFlags.Max];

	// チュートリアル達成時のおまけの運
	public static int TUTORIAL_CLEAR_REWARD_LUCK = 50;
    /// <summary>
    /// Replaces the caller's SaveData with a fresh all-false instance and then loads it, so the
    /// caller's record and the in-memory flags are both cleared.
    /// </summary>
    public void Format( 
            ref SaveData dat) {

        // チュートリアルフラグを初期化
        dat = new SaveData();
        this.Load(dat);
    }

    /// <summary>
    /// Copies dat._flags.Length entries from flags, so dat's array must be no longer than Max.
    /// </summary>
    public void Save(
            ref SaveData dat) {
        for ( int i = 0; i < dat._flags.Length; ++i ) {
            dat._flags[i] = this.flags[i];
        }
	}
    
    /// <summary>
    /// Reads exactly Max entries from dat._flags into a newly allocated array, so a shorter saved
    /// array throws IndexOutOfRangeException.
    /// </summary>
    public void Load(SaveData dat) {
        // チュートリアルフラグを初期化
        this.flags = new bool[(int)eFlags.Max];
        for ( int i = 0; i < this.flags.Length; ++i ) {
            this.flags[i] = dat._flags[i];
        }
        this.Initialize();
    }

    protected override void Awake()
    {
        // Only the instance accepted by CheckInstance survives scene loads and triggers GameMgr
        // initialization.
        if( this.CheckInstance() ) {
            DontDestroyOnLoad(this.gameObject);
            SingletonMonoBehaviour<GameMgr>.Instance.Initialize();
        }
    }

    public void Initialize( bool isForce = false )
    {
        if( isInitialized == false || isForce == true ) {
            isInitialized = true;
        }
    }

	// チュートリアル時に進行必須のイベントが終了しているか
	public bool IsFinished(eFlags flag)
	{
        return flags[(int)flag];
	}
	// ストーリーを見たフラグを立てる
	public void SetFlag(eFlags flag)
	{
        // Every call writes the save, even when the flag is already set.
        this.flags[(int)flag] = true;

        // フラグ設定したらセーブする
        SaveMgr.Save();
	}


	//! 次に再生可能なスト−リーイベントを返す
	public eFlags GetStartableStoryEvent()
	{
        // プロローグが残っている時はプロローグを再生
        if( !this.flags[(int)TutorialMgr.eFlags.HomePrologue] ) {
            return TutorialMgr.eFlags.HomePrologue;
        }

		// 持っていてストーリーを見ていない衣装のストーリーを再生
		int cosNum = 7;
		// Stays true only when all seven costume story flags are set, which is the condition for
		// offering Ending.
		bool isStoryFinishedAll = true;

		for(int i=0; i<cosNum; i++)
		{
			if(!this.flags[i + 1] && SingletonMonoBehaviour<CostumeMgr>.Instance.costumeDatas[i + 1].isAcquired)
			{
				return (eFlags)(i + 1);
			}
			if(!this.flags[i+1])
			{
				isStoryFinishedAll = false;
			}
		}
        // エンディング未再生の時はエンディングに
		if(isStoryFinishedAll && !this.flags[(int)TutorialMgr.eFlags.Ending] )
		{
			return eFlags.Ending;
		}
		// 再生すべきストーリーが無いことを伝える
		return TutorialMgr.eFlags.Null;
	}

    //! DBに保存するデータを取り込む
    internal void SaveBackupKiiData ( KiiCorp.Cloud.Storage.KiiObject obj ) {
        // Writes one character per flag in index order, so the Max-length array becomes a
        // 100-character string.
        string st = string.Empty;
        for ( int i = 0; i < this.flags.Length; ++i ) {
            st += this.flags[i] ? '1' : '0';
        }
        obj["TutorialMgr.flags"] = st;
    }

    //! DBから取り出したデータを反映する
    internal void LoadBackupKiiData ( KiiCorp.Cloud.Storage.KiiObject obj, ref SaveData saveData ) {
        // Reverses SaveBackupKiiData: character i sets flag i only when it is '1'. Save then
        // copies the result into saveData so the local record matches.
        string st = (string)obj["TutorialMgr.flags"];
        for ( int i = 0; i < this.flags.Length; ++i ) {
            this.flags[i] = ( st[i] == '1' );
        }
        this.Save( ref saveData );
    }
}
