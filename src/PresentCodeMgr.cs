/*
 * Records which present codes the player has redeemed and grants luck for each one. Code
 * definitions come from a resource table that Initialize reads once. Redemption flags live in a
 * SaveData object that SaveMgr passes in through Load or Format and reads back through Save. A
 * caller finds a code with IsValid or GetCodeIdx, checks IsUsed, then calls Use, which sets the
 * flag, adds luck, requests a save and sends tracking events. For Kii backup the flags are stored
 * as a string of '0' and '1' characters.
 */
using UnityEngine;
using KiiCorp.Cloud.Storage;
using IdxResCS;

public class PresentCodeMgr : SingletonMonoBehaviour<PresentCodeMgr>
{
	private IdxRes_PresentCode[] m_idxResPresentCodes;
	
	[System.NonSerialized]
	private SaveData data;
	
	private bool isInitialized;
	
	[System.Serializable]
	public class SaveData
	{
		/// <summary>
		/// Flags are indexed by table row position, the value GetCodeIdx returns, so those row
		/// positions must stay below CODE_NUM_MAX.
		/// </summary>
		public bool[] isUsed = new bool[CODE_NUM_MAX];
		
		public SaveData() 
		{
			for (int i=0; i<CODE_NUM_MAX; i++){
				isUsed[i] = false;
			}
		}
	}
	
	private static readonly int CODE_NUM_MAX = 100;
	
	public void Format(ref SaveData dat)
	{
		dat = new SaveData();
		Load(dat);
	}
	
	public void Save(ref SaveData dat)
	{
		// This hands back the same object that data refers to, not a copy, so later Use calls
		// change the section SaveMgr holds.
		dat = data;
	}
	
	public void Load(SaveData dat)
	{
		// The caller's object is kept by reference, and Initialize runs so the code table is
		// loaded before any lookup.
		data = dat;
		
		Initialize();
	}
	
	protected override void Awake()
	{
		if (!CheckInstance()){
			return;
		}
		
		DontDestroyOnLoad(gameObject);
		
		SingletonMonoBehaviour<GameMgr>.Instance.Initialize();
	}
	
	public void Initialize(bool isForce = false)
	{
		if (!isInitialized || isForce){
			// The table is read only once, so a forced Initialize keeps the array that is already
			// loaded.
			if (m_idxResPresentCodes == null) {
				File<IdxRes_PresentCode> table = new File<IdxRes_PresentCode>("IdxRes/IdxRes_PresentCode");
				m_idxResPresentCodes = new IdxRes_PresentCode[table.Count];
				for (int i = 0; i < m_idxResPresentCodes.Length; i++) {			
					m_idxResPresentCodes[i] = table[i][0];
				}
			}
			
			isInitialized = true;
		}
	}
	
	public bool IsValid(string inputCode)
	{
		if (string.IsNullOrEmpty(inputCode)) {
			return false;
		}
		
		// Initialize must have run, or the array is null. Rows whose isEnabled is false are
		// skipped, so a code that matches only disabled rows counts as invalid.
		for (int i=0; i<m_idxResPresentCodes.Length; i++) {
			if (!m_idxResPresentCodes[i].isEnabled) {
				continue;
			}
			
			if (m_idxResPresentCodes[i].code == inputCode) {
				return true;
			}
		}
		return false;
	}
	
	public int GetCodeIdx(string inputCode)
	{
		if (string.IsNullOrEmpty(inputCode)) {
			return -1;
		}
		
		for (int i=0; i<m_idxResPresentCodes.Length; i++) {
			if (!m_idxResPresentCodes[i].isEnabled) {
				continue;
			}
			
			if (m_idxResPresentCodes[i].code == inputCode) {
				// The first enabled match wins. The result is -1 for null, empty or unmatched
				// input, and IsUsed and Use need a non-negative index.
				return i;
			}
		}
		return -1;
	}
	
	public bool IsUsed(int idx)
	{
		return data.isUsed[idx];
	}
	
	public int Use(int idx)
	{
		data.isUsed[idx] = true;
		
		SingletonMonoBehaviour<StatusMgr>.Instance.AddLuck(0, m_idxResPresentCodes[idx].luckNum);
	
		// A non-forced save only marks SaveMgr as dirty, and the file is written on the next
		// SaveMgr.LateUpdate.
		SaveMgr.Save();
		
		MELTATECUnityPlugins.trackEvent(
			"プレゼントコード",
			"コード",
			"[" + idx + "]" + m_idxResPresentCodes[idx].code
		);
		
		int cnt = 0;
		// Every set flag in the array is counted. For example, 7 redeemed codes are reported as
		// "007".
		for (int i = 0; i < data.isUsed.Length; i++)
		{
			if(data.isUsed[i]) { cnt ++; }
		}
		
		MELTATECUnityPlugins.trackEvent(
			"プレゼントコード",
			"回数",
			cnt.ToString("D3")
		);
		
		return  m_idxResPresentCodes[idx].luckNum;
	}
	
	#region バックアップ処理
	
	/// <summary>
	/// バックアップ用のKiiデータ保存処理
	/// </summary>
	/// <param name="obj">バックアップ用のKii</param>
	internal void SaveBackupKiiData(KiiObject obj)
	{
		string flagStr = string.Empty;
		for(int count = 0; count < data.isUsed.Length; count++)
		{
			// One character per flag, so if the first three codes were used the string starts with
			// "111" and is 100 characters long.
			flagStr += data.isUsed[count] ? '1' : '0';
		}
		obj["PresentCodeMgr.flags"] = flagStr;
	}
	
	/// <summary>
	/// バックアップ用のKiiデータ読み込み処理
	/// </summary>
	/// <param name="obj">バックアップ用Kii</param>
	/// <param name="saveData">現在のセーブデータ</param>
	internal void LoadBackupKiiData(KiiObject obj, ref PresentCodeMgr.SaveData saveData)
	{
		string flags = (string)obj["PresentCodeMgr.flags"];
		// The stored string must have at least as many characters as there are flags. The flags
		// are written into the current data, and Save then points the caller's reference at that
		// same object.
		for(int count = 0; count < data.isUsed.Length; count++)
		{
			data.isUsed[count] = (flags[count] == '1');
		}
		Save(ref saveData);
	}
	
	#endregion
}
