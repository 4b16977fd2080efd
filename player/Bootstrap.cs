using System;
using System.IO;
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

		if (contentUrl == null)
		{
			if (_server == null)
			{
				_server = new ContentServer();
				_server.Start();
			}
			contentUrl = _server.BaseUrl;
		}
		ContentUrl = contentUrl;
		// The content tree's hosts ({0}: "global" or the location code).
		AppInfo.MainJsonUrl = contentUrl + "bravavo_unity/content/{0}/main.json";
		AppInfo.VideoGroupsUrl = contentUrl + "bravavo_unity/content/{0}/videogroups.json";

		ScenesList = AssetLoader.Load<ScenesList>();
		Scenes.Register(ScenesList, contentUrl);
		foreach (SceneData scene in ScenesList.SceneData)
			if (scene.Category == SceneData.SceneCategory.EntryPoint)
				Application.LoadLevelAdditive(scene.Name);
	}

	/// Stops the content stand-in started by Start.
	public static void Stop()
	{
		if (_server != null) _server.Stop();
		_server = null;
	}
}
