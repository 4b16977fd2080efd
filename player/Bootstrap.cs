using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// Does the Unity player's part at launch: a data folder, the content hosts, the scene builders,
/// then the first scene (EntryPoint), whose SceneManager loads its StartupScene.
/// Tests start the game the same way and then drive it with Engine and Game.
public static class Bootstrap
{
	static ContentServer _server;

	/// The content server's base URL the game was pointed at.
	public static string ContentUrl { get; private set; }

	public static ScenesList ScenesList { get; private set; }

	/// Starts the game afresh in dataPath. With no contentUrl, the content stand-in is started (once
	/// per process) and used.
	public static void Start(string dataPath, string contentUrl = null)
	{
		Engine.Reset();
		Directory.CreateDirectory(dataPath);
		Engine.SetDataPath(dataPath);

		if (contentUrl == null && _server == null) (_server = new ContentServer()).Start();
		ContentUrl = contentUrl = contentUrl ?? _server.BaseUrl;
		// The content hosts: the content tree ({0}: "global" or the location code), the apps list
		// ({0}: language); the asset hosts are set on BundlesManager and ZipManager (see Scenes).
		AppInfo.MainJsonUrl = contentUrl + "bravavo_unity/content/{0}/main.json";
		AppInfo.VideoGroupsUrl = contentUrl + "bravavo_unity/content/{0}/videogroups.json";
		TalviRix.TalviRixSettings.AppsListUrl = contentUrl + "bravavo_unity/talvirix/apps_{0}.json";

		ScenesList = AssetLoader.Load<ScenesList>();
		Scenes.Register(ScenesList, contentUrl);
		Application.LoadLevelAdditive(ScenesList.SceneData.First(scene => scene.Category == SceneData.SceneCategory.EntryPoint).Name);
	}

	/// Stops the content stand-in started by Start.
	public static void Stop()
	{
		if (_server != null) _server.Stop();
		_server = null;
	}
}
