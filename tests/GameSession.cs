using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// The game keeps static state, so the whole assembly shares one game session: it starts with the
/// content host down, records what the loader does, then lets the host answer and runs until the
/// World scene is shown.
public class GameSession : IDisposable
{
	// The loader's error label shows its first message 10 s after a failed download.
	public const float DownSeconds = 20f;

	readonly string _dataPath = Path.Combine(Path.GetTempPath(), "bravavo-tests-" + Guid.NewGuid().ToString("N"));
	readonly List<string> _log = new List<string>();

	public ContentServer Server { get; } = new ContentServer();
	public Game Game { get; } = new Game();
	/// What the loader's error label showed while the host did not answer ("" if nothing).
	public string ErrorTextWhileDown { get; private set; } = "";
	/// The log lines written while the host did not answer.
	public List<string> LogWhileDown { get; private set; }
	public bool WorldStarted { get; private set; }
	/// The world camera's height when the World was first shown (the parachute intro starts there).
	public float IntroCameraY { get; private set; }

	public GameSession()
	{
		string contentUrl = Server.Start();
		Server.Answering = false;
		Launch(_dataPath, contentUrl);
		Application.logMessageReceived += (text, stack, type) => {
			string at = type == LogType.Exception ? " " + (stack ?? "").Trim().Split('\n')[0] : "";
			lock (_log) _log.Add(type + ": " + text + at);
		};

		// Runs until the loader's error label shows a message (or DownSeconds pass).
		Engine.RunUntil(() => {
			LoaderSecondaryMessageManager messages = UnityEngine.Object.FindObjectOfType<LoaderSecondaryMessageManager>();
			ErrorTextWhileDown = messages != null && messages._errorLabel.gameObject.activeInHierarchy ? messages._errorLabel.text : "";
			return ErrorTextWhileDown != "";
		}, DownSeconds);
		LogWhileDown = LogSince(0);

		Server.Answering = true;
		WorldStarted = Engine.RunUntil(Game.WorldActive, 60f);
		if (WorldStarted) IntroCameraY = WorldCameraController.Instance.transform.position.y;
	}

	/// A launch of its own, also after another one in this process: what a new process starts without (the scenes'
	/// state, such as the intro seen, the partner check done and a scene load that the last launch left running) is cleared, then the game starts.
	public static void Launch(string dataPath, string contentUrl)
	{
		((Dictionary<string, object>)typeof(Syvelix.BravaVo.SceneStateUtils).GetField("sceneSate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
		typeof(PartnerManager).GetField("_initialized", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		typeof(SceneManager).GetField("_loadSceneSemaphore", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0);
		Bootstrap.Start(dataPath, contentUrl);
	}

	public int LogMark { get { lock (_log) return _log.Count; } }

	public List<string> LogSince(int mark) { lock (_log) return _log.Skip(mark).ToList(); }

	/// No exception was logged since mark (a scene that failed to build its contents, for example).
	public void AssertNoExceptionSince(int mark)
	{
		List<string> exceptions = LogSince(mark).Where(line => line.StartsWith("Exception: ")).ToList();
		Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
	}

	/// Brings the World scene back with no window open and no load running, ready for a test.
	public void EnsureWorld()
	{
		Assert.True(SceneManager.Instance != null, "the game did not start: no SceneManager");
		Engine.RunUntil(() => !SceneManager.IsLoading && !SceneManager.Instance.IsFading, 10f);
		if (WindowsManager.Instance.GetStackSize() > 0) {
			WindowsManager.Instance.CloseAllPopups(false);
			Engine.RunFrames(5);
		}
		if (!Game.WorldActive()) {
			SceneManager.Instance.LoadScene(SceneData.SceneCategory.World, false);
			Engine.RunUntil(Game.WorldActive, 20f);
		}
		Engine.RunUntil(() => !SceneManager.IsLoading && !SceneManager.Instance.IsFading && WorldManager.WorldStarted(), 20f);
		Assert.True(Game.WorldActive(), "the World scene could not be brought back");
	}

	/// Sends a deep link as the system does, then runs frames until done holds.
	public bool Url(string url, Func<bool> done, float timeoutSeconds = 15f)
	{
		Game.RunCommand("url " + url);
		return Engine.RunUntil(done, timeoutSeconds);
	}

	/// A JSON file the content host serves, by its path under bravavo_unity/content.
	public static JsonElement ServedJson(params string[] path)
	{
		string[] parts = new[] { AppContext.BaseDirectory, "ContentFiles", "bravavo_unity", "content" }.Concat(path).ToArray();
		return JsonDocument.Parse(File.ReadAllText(Path.Combine(parts))).RootElement;
	}

	/// True once the scene of that category is the current one and no load is running.
	public static bool SceneShown(SceneData.SceneCategory category)
	{
		return SceneManager.Instance.CurrentScene == category && !SceneManager.IsLoading;
	}

	public void Dispose()
	{
		Server.Stop();
		try { Directory.Delete(_dataPath, true); } catch (Exception) { }
	}
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameSession>
{
}
