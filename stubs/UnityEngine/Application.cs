// Stand-in for the engine's Application, Debug, Time, PlayerPrefs, Resources and TextAsset.
// Settings (environment variables): GAME_DEVICE_DIR is the device folder (persistentDataPath,
// PlayerPrefs), default ./device under the working directory; GAME_NETWORK=off makes
// internetReachability NotReachable.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>The scenes of the build, in build order (loadedLevel is the index).</summary>
		internal static string[] levelNames = { "Level0", "PreviewHome", "PreviewCostume", "PreviewCostumeGet", "PreviewDetail", "PreviewShop", "PreviewOther", "Seq_Test", "KiiDebugMenu" };

		/// <summary>Every URL the game opened, in order.</summary>
		public static List<string> openedURLs = new List<string>();

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static NetworkReachability internetReachability
		{
			get { return Environment.GetEnvironmentVariable("GAME_NETWORK") == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
		}
		public static string loadedLevelName { get; internal set; } = string.Empty;
		public static int loadedLevel { get; internal set; }

		public static string persistentDataPath
		{
			get
			{
				string dir = SettingFolder("GAME_DEVICE_DIR", "device");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		/// <summary>The full path of a folder a setting names, or of the default one under the working directory.</summary>
		internal static string SettingFolder(string variable, string defaultName)
		{
			string dir = Environment.GetEnvironmentVariable(variable);
			return Path.GetFullPath(string.IsNullOrEmpty(dir) ? Path.Combine(Directory.GetCurrentDirectory(), defaultName) : dir);
		}

		/// <summary>Ends the current scene at the end of this frame; scenes themselves are not built.</summary>
		public static void LoadLevel(string name) { EngineHost.LoadLevel(name); }
		public static void LoadLevel(int index) { EngineHost.LoadLevel(levelNames[index]); }

		/// <summary>Adds a scene's objects to this one; scenes are not built, so it only records the name. Done the next frame.</summary>
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return EngineHost.LoadAdditive(name); }

		/// <summary>Every scene loaded additively, in order.</summary>
		public static List<string> additiveLevels = new List<string>();

		/// <summary>Writes a blank placeholder PNG where the game looks for it (in the device folder).</summary>
		public static void CaptureScreenshot(string filename)
		{
			byte[] png = System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), png);
		}

		public static void OpenURL(string url)
		{
			openedURLs.Add(url);
			Console.WriteLine("[OpenURL] " + url);
		}
	}

	public static class Debug
	{
		/// <summary>Every error and exception logged, for the host to inspect.</summary>
		public static List<string> errors = new List<string>();
		/// <summary>When false, plain logs are not printed (warnings and errors still are).</summary>
		public static bool printLogs = Environment.GetEnvironmentVariable("GAME_QUIET") != "1";

		public static void Log(object message) { if (printLogs) Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("[Warning] " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { errors.Add(Convert.ToString(message)); Console.WriteLine("[Error] " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { errors.Add(e.ToString()); Console.WriteLine("[Exception] " + e); }
	}

	public static class Time
	{
		public static float deltaTime { get { return EngineHost.FrameTime * timeScale; } }
		public static float unscaledDeltaTime { get { return EngineHost.FrameTime; } }
		public static float fixedDeltaTime { get { return EngineHost.FrameTime; } }
		public static float time { get { return EngineHost.time; } }
		public static float realtimeSinceStartup { get { return EngineHost.realtime; } }
		public static int frameCount { get { return EngineHost.frameCount; } }
		public static float timeScale { get; set; } = 1f;
	}

	/// <summary>Kept in memory and written by Save() to PlayerPrefs.json in the device folder.</summary>
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
		}

		static Store store;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Store Current
		{
			get
			{
				string path = FilePath;
				if (store == null || loadedFrom != path) {
					store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
					loadedFrom = path;
				}
				return store;
			}
		}

		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue) { string v; return Current.strings.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Current.strings[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { int v; return Current.ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Current.ints[key] = value; }
		public static float GetFloat(string key, float defaultValue = 0f) { float v; return Current.floats.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetFloat(string key, float value) { Current.floats[key] = value; }
		public static bool HasKey(string key) { return Current.strings.ContainsKey(key) || Current.ints.ContainsKey(key) || Current.floats.ContainsKey(key); }
		public static void DeleteKey(string key) { Current.strings.Remove(key); Current.ints.Remove(key); Current.floats.Remove(key); }
		public static void DeleteAll() { store = new Store(); loadedFrom = FilePath; }
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Current)); }
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
	}

	/// <summary>Reads what the game ships under src/Resources, copied next to the build output.</summary>
	public static class Resources
	{
		static readonly string[] textExtensions = { ".xml", ".txt", ".bytes", ".json" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (type.IsAssignableFrom(typeof(GameObject))) {
				GameObject prefab = Prefabs.Load(path);
				if (prefab != null) return prefab;
			}
			if (type.IsAssignableFrom(typeof(TextAsset))) {
				foreach (string ext in textExtensions) {
					if (File.Exists(basePath + ext))
						return new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(basePath + ext) };
				}
			}
			// Art and sound are not shipped: a blank placeholder stands for each.
			string name = Path.GetFileName(path);
			if (type == typeof(AudioClip)) return new AudioClip { name = name };
			if (type == typeof(Sprite)) return new Sprite { name = name };
			if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(1, 1) { name = name };
			if (type == typeof(Material)) return new Material((Shader)null) { name = name };
			if (type == typeof(Shader)) return Shader.Find(name);
			if (typeof(Component).IsAssignableFrom(type)) return new GameObject(name, true).AddComponent(type);
			return null;
		}
	}
}
