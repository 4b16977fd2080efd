// Stand-in for the Android device/Java plugin classes of the device: UnityPlayer activity, video player and the native screens in front of Unity, Build$VERSION, java.util.HashMap, storage, location, scenario, downloads, SVM signing, analytics/feedback/push logs
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using AndroidDevice.Support;
using UnityEngine;

namespace AndroidDevice.Support
{
	/// <summary>
	/// What the Java side shares: UnitySendMessage, the stand-in settings, the data folder.
	/// </summary>
	internal static class Device
	{
		public static void Send(string objectName, string method, string text)
		{
			Engine.SendMessageNextFrame(objectName, method, text ?? string.Empty);
		}

		public static string Setting(string key, string fallback)
		{
			string value;
			return Engine.Settings != null && Engine.Settings.TryGetValue(key, out value) && !string.IsNullOrEmpty(value) ? value : fallback;
		}

		/// <summary>
		/// The "location" setting, else the machine's region (two letters), else US.
		/// </summary>
		public static string LocationCode
		{
			get {
				string region = "US";
				try {
					string name = RegionInfo.CurrentRegion.TwoLetterISORegionName;
					if (name.Length == 2 && name != "IV" && name.All(char.IsLetter)) {
						region = name.ToUpperInvariant();
					}
				} catch (ArgumentException) {
				}
				return Setting("location", region);
			}
		}

		public static string Json(params object[] keysAndValues)
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			for (int i = 0; i + 1 < keysAndValues.Length; i += 2) {
				values[(string)keysAndValues[i]] = keysAndValues[i + 1];
			}
			return JsonSerializer.Serialize(values);
		}
	}

	/// <summary>
	/// A native activity in front of Unity (the video player, the learn-to-draw lesson, the store's
	/// purchase dialog, the account flow): Unity pauses on the next frame and resumes when the
	/// activity ends; then the activity's answer, if it has one, is sent.
	/// </summary>
	internal class VideoPlayback : MonoBehaviour
	{
		private float _seconds;
		private string _activity;
		private Action _ended;

		public static void Play(float seconds, string activity = "Video player", Action ended = null)
		{
			GameObject go = new GameObject("VideoPlayerActivity");
			DontDestroyOnLoad(go);
			VideoPlayback playback = go.AddComponent<VideoPlayback>();
			playback._seconds = seconds;
			playback._activity = activity;
			playback._ended = ended;
		}

		private IEnumerator Start()
		{
			yield return null;
			Pause(true);
			yield return new WaitForSeconds(_seconds);
			Pause(false);
			if (_ended != null) {
				_ended();
			}
			Destroy(gameObject);
		}

		private void Pause(bool paused)
		{
			Debug.Log("[Android] " + _activity + (paused ? " starts" : " ends"));
			Engine.SendToAll("OnApplicationPause", paused);
		}
	}

	/// <summary>
	/// A native screen in front of Unity (a web view page, the secret screen's activity): an object
	/// that dump shows with its text, open until Android's back key (Back, which the player asks
	/// before Unity gets the key) or its own code closes it. An activity pauses Unity while open.
	/// </summary>
	public class NativeScreen : MonoBehaviour
	{
		private static readonly List<NativeScreen> _open = new List<NativeScreen>();
		private Action _onBack;
		private bool _pausesUnity;

		public static NativeScreen Open(string name, string text, bool pausesUnity, Action onBack)
		{
			GameObject go = new GameObject(name);
			DontDestroyOnLoad(go);
			go.AddComponent<UILabel>().text = text;
			NativeScreen screen = go.AddComponent<NativeScreen>();
			screen._pausesUnity = pausesUnity;
			screen._onBack = onBack;
			_open.Add(screen);
			if (pausesUnity) {
				Engine.NextFrame(() => Engine.SendToAll("OnApplicationPause", true));
			}
			return screen;
		}

		/// <summary>
		/// Android's back key: closes the screen in front and returns true, or false when none is open.
		/// </summary>
		public static bool Back()
		{
			if (_open.Count == 0) {
				return false;
			}
			NativeScreen screen = _open[_open.Count - 1];
			screen.Close();
			if (screen._onBack != null) {
				screen._onBack();
			}
			return true;
		}

		public void Close()
		{
			_open.Remove(this);
			Destroy(gameObject);
			if (_pausesUnity) {
				Engine.NextFrame(() => Engine.SendToAll("OnApplicationPause", false));
			}
		}
	}
}

namespace AndroidDevice
{
	internal static class UnityPlayer
	{
		public static UnityPlayerActivity currentActivity { get; } = new UnityPlayerActivity();
	}

	/// <summary>
	/// The game's activity: Wi-Fi connectivity, no SIM card, and the native video player.
	/// </summary>
	internal class UnityPlayerActivity
	{
		private readonly List<string> _playList = new List<string>();

		public bool isConnected() { return true; }
		public bool isConnectedViaWifi() { return true; }
		public bool isConnectedVia3G() { return false; }
		public bool hasSimcard() { return false; }
		public string getMsisdn() { return string.Empty; }
		public bool hasSNISupport() { return true; }
		public bool showPopupOnNextOpen() { return false; }
		public int getVersionCode() { return int.Parse(Device.Setting("versionCode", "1"), CultureInfo.InvariantCulture); }

		// No free days were given to this device, so no ReceivedFreeDaysCallback is sent.
		public void checkIfReceivedFreeDays() { }

		public void rateApp() { Debug.Log("[Android] rateApp: the store page would open"); }

		public void openSecretScreen(string contentLocation, string scenario, string subscriptionType, string scenarioPath, string freeDaysExpiration, object sdcardMounted, bool nonSubscriberSimulation)
		{
			string info = "location " + contentLocation + ", scenario " + scenario + ", subscription " + subscriptionType
				+ ", scenario file " + scenarioPath + ", free days until " + freeDaysExpiration + ", sdcard " + sdcardMounted + ", simulate non-subscriber " + nonSubscriberSimulation;
			Debug.Log("[Android] Secret screen: " + info);
			NativeScreen.Open("SecretScreen", info, true, null);
		}

		/// <summary>
		/// The lesson's activity covers Unity for "learnToDrawSeconds" (default 1), then Unity resumes.
		/// </summary>
		public void startLearnToDrawActivity(string json)
		{
			Debug.Log("[Android] Learn to draw activity: " + json);
			VideoPlayback.Play(float.Parse(Device.Setting("learnToDrawSeconds", "1"), CultureInfo.InvariantCulture), "Learn to draw activity");
		}

		public void addVideoToPlayList(string groupId, string groupName, string videoId, string videoName, string url, string path, bool hasSubtitle, bool isStream, bool isNewVideo, string videoType, string videoSource)
		{
			_playList.Add(videoName + " (" + (isStream || !File.Exists(path) ? url : path) + ")");
		}

		/// <summary>
		/// The player's activity covers Unity: Unity pauses on the next frame and resumes when the
		/// videos from startIndex have played ("videoSeconds" each, default 1).
		/// </summary>
		public void playVideo(int autoRepeat, int babyMode, int startIndex)
		{
			List<string> videos = _playList.Skip(Math.Max(0, startIndex)).ToList();
			_playList.Clear();
			foreach (string video in videos) {
				Debug.Log("[Android] Video player plays " + video);
			}
			float seconds = float.Parse(Device.Setting("videoSeconds", "1"), CultureInfo.InvariantCulture) * videos.Count;
			VideoPlayback.Play(seconds);
		}

		public void setVideoScreenNormal() { Debug.Log("[Android] Video screen normal"); }
	}

	internal static class VERSION
	{
		public const int SDK_INT = 23;
	}

	internal class HashMap
	{
		private readonly Dictionary<object, object> _map = new Dictionary<object, object>();

		public object put(object key, object value)
		{
			object previous = get(key);
			_map[key] = value;
			return previous;
		}

		public object get(object key)
		{
			object value;
			return key != null && _map.TryGetValue(key, out value) ? value : null;
		}

		public override string ToString()
		{
			return "{" + string.Join(", ", _map.Select(p => p.Key + "=" + p.Value)) + "}";
		}
	}

	/// <summary>
	/// Storage is the internal one under persistentDataPath, with the real disk's free space and
	/// permission granted.
	/// </summary>
	internal class StoragePlugin
	{
		private static readonly StoragePlugin _instance = new StoragePlugin();

		public static StoragePlugin instance() { return _instance; }

		public void updatePath() { }
		public string getExternalPath() { return StoragePluginUnityInterface.getExternalPath(); }
		public long getFreeSpace(string path) { return StoragePluginUnityInterface.getFreeSpace(path); }
		public long getInternalFreeSpace() { return StoragePluginUnityInterface.getFreeSpace(Application.persistentDataPath); }
		public bool hasSufficientMemory(int megabytes) { return getInternalFreeSpace() / 1024 / 1024 > megabytes; }
		public bool checkPermission() { return true; }
		public void requestPermission() { }
	}

	internal static class StoragePluginUnityInterface
	{
		// No SD card: an empty path means internal storage.
		public static string getExternalPath() { return string.Empty; }

		public static long getFreeSpace(string path)
		{
			string directory = Path.GetFullPath(string.IsNullOrEmpty(path) ? Application.persistentDataPath : path);
			while (!Directory.Exists(directory) && Path.GetDirectoryName(directory) != null) {
				directory = Path.GetDirectoryName(directory);
			}
			return new DriveInfo(directory).AvailableFreeSpace;
		}

		public static void updatePath(string objectName, string success, string error) { Device.Send(objectName, success, getExternalPath()); }
		public static bool checkPermission() { return true; }
		public static void requestPermission() { }
	}

	internal static class LocationResolverPluginUnityInterface
	{
		public static void retrieveLocationCode(string objectName, string success, string error) { Device.Send(objectName, success, Device.LocationCode); }
		public static string retrieveDeviceLocationCode() { return Device.LocationCode; }
	}

	/// <summary>
	/// Keeps the scenario string the game hands over (the "GLOBAL" entry of the embedded scenario
	/// file on updateScenario) and writes it out on writeScenario; init reloads the last written one.
	/// </summary>
	internal static class ScenarioPluginUnityInterface
	{
		private static string _scenario;
		private static string _embeddedScenarioFilePath;

		public static void init(string scenarioFilePath, string embeddedScenarioFilePath, string language)
		{
			_embeddedScenarioFilePath = embeddedScenarioFilePath;
			_scenario = File.Exists(scenarioFilePath) ? File.ReadAllText(scenarioFilePath) : null;
		}

		public static void updateScenario(string objectName, string success, string error, int scenarioId)
		{
			try {
				using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(_embeddedScenarioFilePath))) {
					_scenario = document.RootElement.GetProperty("GLOBAL").GetRawText();
				}
				Device.Send(objectName, success, "ok");
			} catch (Exception e) {
				Device.Send(objectName, error, "Scenario " + scenarioId + " not kept: " + e.Message);
			}
		}

		public static void writeScenario(string objectName, string success, string error, string scenarioFilePath)
		{
			if (_scenario == null) {
				Device.Send(objectName, error, "No scenario received yet");
				return;
			}
			try {
				File.WriteAllText(scenarioFilePath, _scenario, new UTF8Encoding(false));
				Device.Send(objectName, success, "ok");
			} catch (Exception e) {
				Device.Send(objectName, error, e.Message);
			}
		}
	}

	/// <summary>
	/// Downloads over HTTP to the given file and reports {"url", "progress" (0-100, -1 failed),
	/// "sizeInBytes"} to DownloadManager.DownloadSubtitleAndVideoProgress.
	/// </summary>
	internal static class DownloadManager
	{
		private static readonly HttpClient _http = new HttpClient();
		private static CancellationTokenSource _stop = new CancellationTokenSource();

		public static void Download(string url, string path) { Task.Run(() => DownloadAsync(url, url, path, _stop.Token)); }

		// The SVM signature is the url itself (see SVMClient), so the signed download is the plain one.
		public static void SVMDownload(string url, string path) { Task.Run(() => DownloadAsync(url, SVMClient.Sign(url), path, _stop.Token)); }

		public static void StopAllDownloads()
		{
			CancellationTokenSource stop = Interlocked.Exchange(ref _stop, new CancellationTokenSource());
			stop.Cancel();
		}

		private static async Task DownloadAsync(string url, string sourceUrl, string path, CancellationToken stop)
		{
			string partPath = path + ".part";
			try {
				using (HttpResponseMessage response = await _http.GetAsync(sourceUrl, HttpCompletionOption.ResponseHeadersRead, stop)) {
					response.EnsureSuccessStatusCode();
					long size = response.Content.Headers.ContentLength ?? 0;
					Report(url, 0, size);
					Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
					long done = 0;
					using (Stream input = await response.Content.ReadAsStreamAsync(stop))
					using (FileStream output = File.Create(partPath)) {
						byte[] buffer = new byte[81920];
						int read, reported = 0;
						while ((read = await input.ReadAsync(buffer, 0, buffer.Length, stop)) > 0) {
							await output.WriteAsync(buffer, 0, read, stop);
							done += read;
							int progress = size > 0 ? (int)Math.Min(99, done * 100 / size) : 0;
							if (progress > reported) {
								reported = progress;
								Report(url, progress, size);
							}
						}
					}
					File.Move(partPath, path, true);
					Report(url, 100, done);
				}
			} catch (Exception e) {
				try { File.Delete(partPath); } catch (IOException) { }
				if (!stop.IsCancellationRequested) {
					Debug.LogWarning("[Android] Download failed: " + url + ": " + e.Message);
					Report(url, -1, 0);
				}
			}
		}

		private static void Report(string url, int progress, long size)
		{
			Device.Send("DownloadManager", "DownloadSubtitleAndVideoProgress", Device.Json("url", url, "progress", progress, "sizeInBytes", size));
		}
	}

	internal static class SVMClient
	{
		internal static string Sign(string url) { return url; }

		public static void signUrl(string url) { Device.Send("SVMClient", "OnUrlSigned", Device.Json("url", url, "signedUrl", Sign(url))); }
	}

	/// <summary>
	/// The analytics SDKs: events go to the log.
	/// </summary>
	internal static class AnalyticsManager
	{
		public static void init(object activity) { Debug.Log("[Analytics] init"); }

		// Milliseconds since 1970 of the data folder's creation: the install date.
		public static double getInstallDate()
		{
			string path = Application.persistentDataPath;
			DateTime installed = Directory.Exists(path) ? Directory.GetCreationTimeUtc(path) : DateTime.UtcNow;
			return (installed - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
		}

		public static void logEvent(string eventId, int typeMask) { Debug.Log("[Analytics] " + eventId + " (" + typeMask + ")"); }
		public static void logEvent(string eventId, HashMap parameters, int typeMask) { Debug.Log("[Analytics] " + eventId + " " + parameters + " (" + typeMask + ")"); }
		public static void logFlurryTimedEvent(string eventId) { Debug.Log("[Analytics] timed " + eventId); }
		public static void logFlurryTimedEvent(string eventId, HashMap parameters) { Debug.Log("[Analytics] timed " + eventId + " " + parameters); }
		public static void logFlurryEndTimedEvent(string eventId) { Debug.Log("[Analytics] end timed " + eventId); }
		public static void setContentCountryCode(string countryCode) { Debug.Log("[Analytics] content country " + countryCode); }
		public static void setSubscriptionType(string subscriptionType) { Debug.Log("[Analytics] subscription type " + subscriptionType); }
		public static void setWorldSceneStarted(bool started) { Debug.Log("[Analytics] world scene started " + started); }
	}

	internal class FeedbackPlugin
	{
		private static readonly FeedbackPlugin _instance = new FeedbackPlugin();

		public static FeedbackPlugin instance() { return _instance; }

		public void enableLogging(bool enable) { Debug.Log("[Feedback] logging " + enable); }

		public void sendFeedback(int like, int recommend, string email, string comment, string extraInfo)
		{
			Debug.Log("[Feedback] like " + like + ", recommend " + recommend + ", email " + email + ", comment " + comment + ", extra " + extraInfo);
		}
	}

	internal class PushNotificationSettings
	{
		private static readonly PushNotificationSettings _instance = new PushNotificationSettings();
		private bool _enabled = true;

		public static PushNotificationSettings instance(object activity) { return _instance; }

		public bool isEnabled() { return _enabled; }
		public void enable() { _enabled = true; Debug.Log("[Push] enabled"); }
		public void disable() { _enabled = false; Debug.Log("[Push] disabled"); }
	}
}
