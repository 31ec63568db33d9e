/*
 * Saves and loads the state of the status, tutorial, stamina, costume, sound and present-code
 * managers in one encrypted file under persistentDataPath, and copies it to a backup after each
 * write. Initialize derives an AES key and IV from a fixed password and salt, then either loads
 * the file or formats new data. Load hands each section to its manager, and Save first pulls each
 * section back from its manager before serialising. A non-forced Save only sets a dirty flag,
 * which LateUpdate turns into a real write; because the class is static, LateUpdate has to be
 * called from outside. iOS uses XmlSerializer and other platforms use BinaryFormatter; the Kii
 * methods map the same sections to and from a cloud KiiObject.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using KiiCorp.Cloud.Storage;
using UnityEngine;

public static class SaveMgr
{
	[System.Serializable]
	public class SaveData
	{
		/// <summary>
		/// On load this must equal SAVE_DATA_VERSION exactly. Any difference rejects the file and
		/// falls back to the backup.
		/// </summary>
		public float saveDataVersion;
		public string appVersion;
		public int saveCnt;
		
		public StatusMgr.SaveData statusData;
		public TutorialMgr.SaveData tutorialData;
		public StaminaMgr.SaveData staminaData;
		public CostumeMgr.SaveData costumeData;
		public SoundMgr.SaveData soundData;
		public PresentCodeMgr.SaveData presentCodeData;
		
		public SaveData() {}
		
		/// <summary>
		/// Each manager builds a default section, and then a forced Save writes it. Save pulls from
		/// the managers into m_saveData, so this writes this object only because every shown call
		/// runs Format on m_saveData.
		/// </summary>
		public void Format()
		{
			Debug.Log("SaveMgr.Format");
			saveDataVersion = SaveMgr.SAVE_DATA_VERSION;
			appVersion = GameDefine.APP_VERSION;
			saveCnt = 0;
			SingletonMonoBehaviour<StatusMgr>.Instance.Format(ref statusData);
			SingletonMonoBehaviour<TutorialMgr>.Instance.Format(ref tutorialData);
			SingletonMonoBehaviour<CostumeMgr>.Instance.Format(ref costumeData);
			SingletonMonoBehaviour<StaminaMgr>.Instance.Format(ref staminaData);
			
			SingletonMonoBehaviour<SoundMgr>.Instance.Format(ref soundData);
			SingletonMonoBehaviour<PresentCodeMgr>.Instance.Format(ref presentCodeData);
			
			// The forced Save below clears isDirty again once the write finishes.
			SaveMgr.isDirty = true;
			SaveMgr.Save(true);
		}
	}

	/// <summary>
	/// Stays null until Initialize, SaveDataFormat, Load or LoadBackupKiiData assigns it. The
	/// saveData getter calls Initialize lazily while it is null.
	/// </summary>
	private static SaveData m_saveData = null;
	
	

	private static bool isInitialized = false;
	private static bool isDirty = false;
	
	public static SaveData saveData
	{
		get
		{
			if (m_saveData == null) {
				Initialize();
			}
			return m_saveData;
		}
	}
	
	private static readonly float SAVE_DATA_VERSION = 0.12f;
	
	private static readonly string FilePathName = "CosValSave.bytes";
	private static readonly string BackUpPathName = "CVBack.bytes";
	private static readonly string UuidDataPath = "CVSave.bin";
	
	private static readonly string PublicKey = "PLACEHOLDER_SAVE_PASSWORD";
	/// <summary>
	/// Derived once and reused for every encryption and decryption. Initialize derives them before
	/// its first load or save.
	/// </summary>
	private static byte[] sKey = null;
	private static byte[] sIV = null;
	
	[System.Serializable]
	public class UUIDData
	{
		public string sUuid;
	}

	public static void Initialize()
	{
		if (!isInitialized)
		{
			if (sKey == null) {
				GenerateKeyFromPasswordCreate();
			}
			// Set to a non-null object first, so the saveData getter reached during loading or
			// formatting does not call Initialize again while isInitialized is still false.
			m_saveData = new SaveData();
			
			if (SaveDataExistence()) 
			{
				Load();
			} 
			else 
			{
				// SaveDataFormat already writes the file through SaveData.Format, so with this
				// second forced save a fresh install ends with saveCnt at 2.
				SaveDataFormat();
				Save(true);
			}
			
			isInitialized = true;
			isDirty = false;
		}
	}
	
	public static void SaveDataFormat()
	{
		m_saveData = new SaveData();
		
		m_saveData.Format();
		
		// Format has already passed each section to its manager, and these calls load the same
		// objects again.
		SingletonMonoBehaviour<StatusMgr>.Instance.Load(saveData.statusData);
		SingletonMonoBehaviour<TutorialMgr>.Instance.Load(saveData.tutorialData);
		SingletonMonoBehaviour<CostumeMgr>.Instance.Load(saveData.costumeData);
		SingletonMonoBehaviour<StaminaMgr>.Instance.Load(saveData.staminaData);
		SingletonMonoBehaviour<SoundMgr>.Instance.Load(saveData.soundData);
		SingletonMonoBehaviour<PresentCodeMgr>.Instance.Load(saveData.presentCodeData);
		
		isInitialized = true;
	}
	
	public static bool SaveDataExistence()
	{
		// Only the main file is checked here. A backup on its own is not considered.
		FileInfo fileInfo = new FileInfo(Application.persistentDataPath + "/" + FilePathName);
		return fileInfo.Exists;
	}

	public static void Save(bool isForce = false)
	{
		// A forced save writes at once, while a normal one waits for the next LateUpdate.
		if (isForce){
			Save(Application.persistentDataPath + "/" + FilePathName);
		}else{
			isDirty = true;
		}
	}
	
	private static void Save(string filePath) 
	{
		SaveData dat = new SaveData();

		// Each manager writes its current state into its section of the shared object, which is
		// then serialised as dat.
		SingletonMonoBehaviour<StatusMgr>.Instance.Save(ref saveData.statusData);
		SingletonMonoBehaviour<TutorialMgr>.Instance.Save(ref saveData.tutorialData);
		SingletonMonoBehaviour<StaminaMgr>.Instance.Save(ref saveData.staminaData);
		SingletonMonoBehaviour<CostumeMgr>.Instance.Save(ref saveData.costumeData);
		SingletonMonoBehaviour<SoundMgr>.Instance.Save(ref saveData.soundData);
		SingletonMonoBehaviour<PresentCodeMgr>.Instance.Save(ref saveData.presentCodeData);

		Debug.Log("セーブします");
			//セーブカウントの追加
			saveData.saveCnt ++;
			
			dat = saveData;
			
			// 暗号化をつけて保存
			System.IO.Stream stream;
			SymmetricAlgorithm mCSP = new RijndaelManaged();
			mCSP.Key = sKey;
			mCSP.IV = sIV;
			// FileMode.Create truncates the main file. The backup is copied only after the new
			// file is fully closed, so until then it still holds the previous complete save.
			stream = File.Open(filePath, FileMode.Create);
			ICryptoTransform ict = mCSP.CreateEncryptor(mCSP.Key, mCSP.IV);
			System.Security.Cryptography.CryptoStream st = new System.Security.Cryptography.CryptoStream(stream, ict, System.Security.Cryptography.CryptoStreamMode.Write);		

			// This must match Load's choice for the platform, because XML and binary files cannot
			// be read by the other branch.
			switch(Application.platform){
			case RuntimePlatform.IPhonePlayer:
				XmlSerializer xs = new XmlSerializer(typeof(SaveData));
				xs.Serialize(st, dat);
				break;
				
			default:
				BinaryFormatter binFormatter = new BinaryFormatter();
				binFormatter.Binder = new VersionDeserializationBinder(); 
				binFormatter.Serialize(st, dat);
				break;
			}

			// Closing the CryptoStream first writes the final padded block, so it has to close
			// before the underlying file stream.
			st.Close();
			stream.Close();

			try
			{
				// バックアップ領域にも書き込む
				if(File.Exists(filePath))
				{
					// Removing the file name leaves the directory with its trailing slash, which
					// is where the backup file name is appended.
					string dirPath = filePath.Replace(FilePathName, string.Empty);
					File.Copy(filePath, dirPath + BackUpPathName, true);
					Debug.Log("バックアップデータをコピー");
				}
				else
				{
					Debug.Log("バックアップデータをコピー失敗" + filePath);
				}
			}
			catch(Exception e)
			{
				// Backup copy failures are only logged, and isDirty is still cleared below.
				Debug.LogWarning(e);
			}
			
		isDirty = false;
	}
	
	private static void Load() 
	{
		Load(Application.persistentDataPath + "/" + FilePathName);
		Debug.Log("SaveMgr.Load() is done.");
	}
	
	private static void Load(string filePath) 
	{
		// A fresh object, so m_saveData is never null even if reading fails before the fallbacks.
		m_saveData = new SaveData();
		
		if (File.Exists(filePath)) 
		{
			SymmetricAlgorithm mCSP = new RijndaelManaged();
			mCSP.Key = sKey;
			mCSP.IV = sIV;
			System.IO.Stream stream;
			try
			{
				stream = File.Open(filePath, FileMode.Open);
				ICryptoTransform ict = mCSP.CreateDecryptor(mCSP.Key, mCSP.IV);
				System.Security.Cryptography.CryptoStream st = new System.Security.Cryptography.CryptoStream(stream, ict, System.Security.Cryptography.CryptoStreamMode.Read);

				try
				{
					switch(Application.platform){
					case RuntimePlatform.IPhonePlayer:
						XmlSerializer xs = new XmlSerializer(typeof(SaveData));
						m_saveData = (SaveData)xs.Deserialize(st);
						break;
					default: 
						BinaryFormatter binFormatter = new BinaryFormatter();
						binFormatter.Binder = new VersionDeserializationBinder();
						m_saveData = (SaveData)binFormatter.Deserialize(st);
						break;
					}
					//ここでバージョンチェック
					if(m_saveData.saveDataVersion != SAVE_DATA_VERSION) 
					{
						throw new Exception();
					}
				}
				catch(Exception e)
				{
					Debug.LogWarning(e);
					// Streams are closed before the file is overwritten or deleted below.
					st.Close();
					stream.Close();
					
					//バックアップデータのロード
					if(filePath.Contains(FilePathName))
					{
						string dirPath = filePath.Replace(FilePathName, string.Empty);
						// The backup overwrites the main file first, then is loaded the same way;
						// if it also fails, the else branch runs; with no backup, Load formats fresh data.
						if(File.Exists(dirPath + BackUpPathName))
							File.Copy(dirPath + BackUpPathName, filePath, true);
						Load(dirPath + BackUpPathName);
						return;
					}
					else
					{
						// The backup also failed, so both files are deleted and default data is
						// formatted, which Format writes to the main file. Both returns skip the
						// manager loads at the end. On the backup path the recursive Load has
						// already run them.
						string dirPath = filePath.Replace(BackUpPathName, string.Empty);
						File.Delete(filePath);
						File.Delete(dirPath + FilePathName);
						
						saveData.Format();
						
						return;
					}
				}
				
				//復号終了
				st.Close();
				stream.Close();
				
				Debug.Log("SaveData is Loaded. saveCnt = " + m_saveData.saveCnt);			
			}
			catch(DirectoryNotFoundException)
			{
				//元データの読み込み
				stream = File.Open(filePath, FileMode.Open);
				ICryptoTransform ict = mCSP.CreateDecryptor(mCSP.Key, mCSP.IV);
				System.Security.Cryptography.CryptoStream st = new System.Security.Cryptography.CryptoStream(stream, ict, System.Security.Cryptography.CryptoStreamMode.Read);

				switch(Application.platform){
				case RuntimePlatform.IPhonePlayer:
					XmlSerializer xs = new XmlSerializer(typeof(SaveData));
					m_saveData = (SaveData)xs.Deserialize(st);
					break;
				default:
					BinaryFormatter binFormatter = new BinaryFormatter();
					binFormatter.Binder = new VersionDeserializationBinder();
					m_saveData = (SaveData)binFormatter.Deserialize(st);
					break;
				}

				//復号終了
				st.Close();
				stream.Close();
			}
		}
		else
		{
			// Reached when the backup path does not exist. Format writes new default data to the
			// main file.
			m_saveData.Format();
		}
		
		// The getter returns the m_saveData just read, and each manager takes its own section.
		SingletonMonoBehaviour<StatusMgr>.Instance.Load(saveData.statusData);
		SingletonMonoBehaviour<TutorialMgr>.Instance.Load(saveData.tutorialData);
		SingletonMonoBehaviour<StaminaMgr>.Instance.Load(saveData.staminaData);
		SingletonMonoBehaviour<CostumeMgr>.Instance.Load(saveData.costumeData);
		SingletonMonoBehaviour<SoundMgr>.Instance.Load(saveData.soundData);
		SingletonMonoBehaviour<PresentCodeMgr>.Instance.Load(saveData.presentCodeData);
		
		return;
	}
	
	/// <summary>
	/// パスワードからキーと初期化ベクトルを生成する
	/// </summary>
	/// <param name="password">パスワード</param>
	/// <param name="keySize">キーのサイズ（ビット単位）</param>
	/// <param name="key">生成されたキー</param>
	/// <param name="blockSize">初期化ベクトルのサイズ</param>
	/// <param name="iv">生成された初期化ベクトル</param>

	public static void GenerateKeyFromPassword(
		string password, int keySize, out byte[] key,
		int blockSize, out byte[] iv){

		//ソルトを生成する。
		byte[] saltValueBytes = Encoding.UTF8.GetBytes("PLACEHOLDER_SAVE_SALT");

		//パスワードからキーと初期化ベクトルを生成する。
		Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(password, saltValueBytes);
		// PBKDF2 with 1000 iterations. The key bytes and then the IV bytes come from one stream,
		// so the same password and salt always give the same pair. With Rijndael's defaults this
		// is a 32-byte key and a 16-byte IV.
		deriveBytes.IterationCount = 1000;
		key = deriveBytes.GetBytes(keySize / 8);
		iv = deriveBytes.GetBytes(blockSize / 8);
	}	

	public static void UniversallyUniqueIdentifie()
	{
		// Writes a new random GUID to its own unencrypted file, replacing any earlier one. The
		// catch repeats the same open.
		UUIDData addData = new UUIDData();
		addData.sUuid = Guid.NewGuid().ToString();
		System.IO.Stream stream;
		string path = Application.persistentDataPath + "/" + UuidDataPath;
		try
		{
			if(File.Exists(path))
			{
				stream = File.Open(path, FileMode.Create);
			}
			else
			{
				stream = File.Open(path, FileMode.CreateNew);
			}
		}
		catch(DirectoryNotFoundException)
		{
			path = Application.persistentDataPath + "/" + UuidDataPath;
			if(File.Exists(path))
			{
				stream = File.Open(path, FileMode.Create);
			}
			else
			{
				stream = File.Open(path, FileMode.CreateNew);
			}
		}
		switch(Application.platform){
		case RuntimePlatform.IPhonePlayer:
			XmlSerializer xs = new XmlSerializer(typeof(UUIDData));
			xs.Serialize(stream, addData);
			break;
			
		default:
			BinaryFormatter binFormatter = new BinaryFormatter();
			binFormatter.Binder = new VersionDeserializationBinder(); 
			binFormatter.Serialize(stream, addData);
			break;
		}
		stream.Close();
	}
	
	public static void GenerateKeyFromPasswordCreate() 
	{
		//AESのプロバイダを作成する。
		SymmetricAlgorithm mCSP = new RijndaelManaged();
		 
		// The provider is created only to read its default key and block sizes.
		GenerateKeyFromPassword(
			PublicKey,
			mCSP.KeySize, 
			out sKey,
		 	mCSP.BlockSize,
		 	out sIV);
 	}
	
	public static void LateUpdate()
	{
		// All non-forced save requests since the last call become one write here.
		if (isDirty)
		{
			Save(true);
		}
	}
	
	#region バックアップ処理
	
	/// <summary>
	/// バックアップ用Kiiデータ保存処理
	/// </summary>
	/// <param name="obj"></param>
	internal static void SaveBackupKiiData(KiiObject obj)
	{
		// Adds a UTC timestamp and the app version, and each manager then adds its own keys to the
		// same object.
		obj["date"] = DateTime.UtcNow;
		obj["appVersion"] = saveData.appVersion;
		// ステータス
		SingletonMonoBehaviour<StatusMgr>.Instance.SaveBackupKiiData(obj);
		// チュートリアル
		SingletonMonoBehaviour<TutorialMgr>.Instance.SaveBackupKiiData(obj);
		// 衣装
		SingletonMonoBehaviour<CostumeMgr>.Instance.SaveBackupKiiData(obj);
		// ライフ
		SingletonMonoBehaviour<StaminaMgr>.Instance.SaveBackupKiiData(obj);
		// サウンド
		SingletonMonoBehaviour<SoundMgr>.Instance.SaveBackupKiiData(obj);
		// プレゼントコード
		SingletonMonoBehaviour<PresentCodeMgr>.Instance.SaveBackupKiiData(obj);
	}
	
	/// <summary>
	/// バックアップ用Kiiデータ読み込み処理
	/// </summary>
	/// <param name="obj"></param>
	internal static void LoadBackupKiiData(KiiObject obj)
	{
		// Format resets every section to defaults and writes them. The cloud values then overwrite
		// each section, and the forced save writes the restored state. SoundMgr's Kii methods are
		// empty, so volumes stay at their defaults.
		m_saveData = new SaveData();
		
		m_saveData.Format();
		m_saveData.appVersion = (string)obj["appVersion"];
		// ステータス
		SingletonMonoBehaviour<StatusMgr>.Instance.LoadBackupKiiData(obj, ref m_saveData.statusData);
		// チュートリアル
		SingletonMonoBehaviour<TutorialMgr>.Instance.LoadBackupKiiData(obj, ref m_saveData.tutorialData);
		// 衣装
		SingletonMonoBehaviour<CostumeMgr>.Instance.LoadBackupKiiData(obj, ref m_saveData.costumeData);
		// ライフ
		SingletonMonoBehaviour<StaminaMgr>.Instance.LoadBackupKiiData(obj, ref m_saveData.staminaData);
		// サウンド
		SingletonMonoBehaviour<SoundMgr>.Instance.LoadBackupKiiData(obj, ref m_saveData.soundData);
		// プレゼントコード
		SingletonMonoBehaviour<PresentCodeMgr>.Instance.LoadBackupKiiData(obj, ref m_saveData.presentCodeData);
		
		Save(true);
		
		// Set so that a later Initialize call does not replace the restored data with the file on
		// disk.
		isInitialized = true;
	}
	
	#endregion
}
