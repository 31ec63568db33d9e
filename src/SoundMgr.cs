/*
 * Holds the voice, SE and BGM volume levels that other code reads, and moves them in and out of
 * its SaveData section for SaveMgr. Format builds default values and loads them. Save copies the
 * current values field by field into the given object. SetVolume changes one level in memory, and
 * SaveMgr stores it on its next write. The Kii backup methods are empty, so volumes are not part
 * of the cloud backup.
 */
using UnityEngine;
using KiiCorp.Cloud.Storage;

public class SoundMgr : SingletonMonoBehaviour<SoundMgr>
{
	[System.Serializable]
	public class SaveData
	{
		public float volumeVoice;
		public float volumeSe;
		public float volumeBgm;
		
		public SaveData() 
		{
			// These defaults apply to new saves and also after a Kii restore, since the Kii
			// methods keep nothing.
			volumeVoice = 0.7f;
			volumeSe = 0.5f;
			volumeBgm = 0.5f;
		}
	}
	
	public enum eSoundType : int
	{
		Voice,
		Se,
		Bgm,
	};
	
	/// <summary>
	/// 共通の効果音（どのサウンドテーブルでも同じ行）
	/// </summary>
	public enum eSE : int
	{
		Button = (int)IdxResCS.IdxRes_SoundMenu.eID.ButtonOk,
	};
	
	private bool isInitialized = false;

	public float volumeVoice { get; private set; }
	public float volumeSe { get; private set; }
	public float volumeBgm { get; private set; }
	
	public void Format(ref SaveData dat)
	{
		dat = new SaveData();
		Load(dat);
	}
	
	public void Save(ref SaveData dat)
	{
		// Writes into the existing object, so dat must already be non-null, as it is after SaveMgr
		// loads or formats.
		dat.volumeVoice 	= volumeVoice;
		dat.volumeSe 		= volumeSe;
		dat.volumeBgm 		= volumeBgm;
	}
	
	public void Load(SaveData dat)
	{
		volumeVoice 		= dat.volumeVoice;
		volumeSe 			= dat.volumeSe;
		volumeBgm 			= dat.volumeBgm;
	}
	
	protected override void Awake()
	{
		if (!CheckInstance()){
			return;
		}
		
		DontDestroyOnLoad(gameObject);
		
		Initialize();
		// GameMgr is initialised only after this manager's own Initialize.
		SingletonMonoBehaviour<GameMgr>.Instance.Initialize();
	}
	
	public void Initialize(bool isForce = false)
	{
		if (!isInitialized || isForce){
			
			isInitialized = true;
		}
	}
	
	#region Accessors
	
	internal void SetVolume(eSoundType type, float volume) 
	{
		switch(type) 
		{
		case eSoundType.Voice:
			// SoundDriver reads these levels each time it plays, so a change takes effect on the
			// next play.
			volumeVoice = volume;
			break;
			
		case eSoundType.Se:
			volumeSe = volume;
			break;
			
		case eSoundType.Bgm:
			volumeBgm = volume;
			break;
		}
	}
	#endregion
	
	#region バックアップ処理
	
	/// <summary>
	/// バックアップ用KiiDataの保存処理
	/// </summary>
	/// <param name="obj">バックアップ用のKiiObj</param>
	internal void SaveBackupKiiData(KiiObject obj)
	{
	}
	
	internal void LoadBackupKiiData(KiiObject obj, ref SaveData saveData)
	{
	}
	
	#endregion
}
