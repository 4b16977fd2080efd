// Stand-in for UnityEngine (Unity engine): Application, Debug, PlayerPrefs, Screen, SystemInfo and their enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void RaiseLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }

		/// <summary>
		/// Always Android in this stub, unlike Unity, which reports the platform the player is
		/// actually running on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		/// <summary>
		/// Always false here, unlike Unity, which returns true inside the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Always a local-area connection here, unlike Unity, which reports the device's current
		/// reachability.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static SystemLanguage systemLanguage
		{
			get
			{
				// Taken from the engine's "language" setting and matched to an enum name
				// regardless of case. A missing or unknown value gives English, unlike Unity,
				// which reports the operating system's language.
				return Engine.Settings.TryGetValue("language", out var s) && Enum.TryParse(s, true, out SystemLanguage l) ? l : SystemLanguage.English;
			}
		}

		static string Folder(string name)
		{
			var p = Path.Combine(Engine._dataPath, name);
			Directory.CreateDirectory(p);
			return p;
		}
		public static string persistentDataPath { get { return Folder("files"); } }
		public static string streamingAssetsPath { get { return Folder("streamingassets"); } }

		/// <summary>
		/// Only logs the address, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		/// <summary>
		/// Only sets Engine.QuitRequested, unlike Unity, which closes the player.
		/// </summary>
		public static void Quit() { Engine.QuitRequested = true; }

		/// Builds the scene registered under that name with Engine.RegisterScene.
		public static void LoadLevelAdditive(string name) { Engine.LoadScene(name); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			var op = new AsyncOperation();
			Engine.NextFrame(() => { Engine.LoadScene(name); op.isDone = true; });
			return op;
		}

		internal static void ResetState() { logMessageReceived = null; targetFrameRate = -1; }
	}

	public static class Debug
	{
		static readonly object _lock = new object();
		[ThreadStatic] static bool _inCallback;

		static void Write(LogType type, object message, string stackTrace = "")
		{
			string text = message == null ? "Null" : message.ToString();
			lock (_lock) Console.WriteLine("[" + (type == LogType.Log ? "Log" : type.ToString()) + "] " + text);
			if (_inCallback || !Engine.IsMainThread) return;
			_inCallback = true;
			try { Application.RaiseLog(text, stackTrace, type); }
			catch (Exception ex) { lock (_lock) Console.WriteLine("[Exception] in a log handler: " + ex); }
			finally { _inCallback = false; }
		}

		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { LogException(exception, null); }
		public static void LogException(Exception exception, Object context)
		{
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
			if (exception.StackTrace != null) lock (_lock) Console.WriteLine(exception.StackTrace);
		}
	}

	/// Keys and values kept in a JSON file (PlayerPrefs.json) in Application.persistentDataPath.
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}
		static Store _store;
		static readonly object _lock = new object();
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		internal static void Unload() { lock (_lock) _store = null; }
		static Store S
		{
			get
			{
				if (_store != null) return _store;
				try { _store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : null; }
				catch (JsonException ex) { Debug.LogWarning("PlayerPrefs: unreadable " + FilePath + ": " + ex.Message); }
				return _store ?? (_store = new Store());
			}
		}
		static void Remove(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); }

		public static void SetInt(string key, int value) { lock (_lock) { Remove(key); S.ints[key] = value; } }
		public static void SetFloat(string key, float value) { lock (_lock) { Remove(key); S.floats[key] = value; } }
		public static void SetString(string key, string value) { lock (_lock) { Remove(key); S.strings[key] = value ?? ""; } }
		public static int GetInt(string key, int defaultValue = 0) { lock (_lock) return S.ints.TryGetValue(key, out var v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { lock (_lock) return S.floats.TryGetValue(key, out var v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { lock (_lock) return S.strings.TryGetValue(key, out var v) ? v : defaultValue; }
		public static bool HasKey(string key) { lock (_lock) return S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key); }
		public static void DeleteKey(string key) { lock (_lock) Remove(key); }
		public static void Save()
		{
			lock (_lock) File.WriteAllText(FilePath, JsonSerializer.Serialize(S, new JsonSerializerOptions { WriteIndented = true }));
		}
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	/// A landscape phone screen of 1280 x 720.
	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public enum NPOTSupport { None = 0, Restricted = 1, Full = 2 }

	/// The device: a generic Android phone; memory and processors are the machine's.
	public static class SystemInfo
	{
		public static string deviceModel { get { return "Generic Android Phone"; } }
		public static string deviceName { get { return "Android"; } }
		public static string operatingSystem { get { return "Android OS"; } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); } }
		public static string graphicsDeviceName { get { return "No renderer"; } }
		public static string graphicsDeviceVendor { get { return "None"; } }
		public static string graphicsDeviceVersion { get { return "None"; } }
		public static int graphicsDeviceID { get { return 0; } }
		public static int graphicsDeviceVendorID { get { return 0; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static int graphicsShaderLevel { get { return 30; } }
		public static NPOTSupport npotSupport { get { return NPOTSupport.Full; } }
	}
}
