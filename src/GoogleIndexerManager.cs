using System;

/// <summary>
/// Publishes the app's deep links to Google app indexing through the Android bridge, so content
/// can be found from device search.
/// </summary>
public class GoogleIndexerManager : PluginAndroid
{
	private const string JavaPackageName = "com.syvelix.bravavo.unityInterfaces";
	private const string JavaClassName = "GoogleIndexerPluginUnityInterface";

	private static GoogleIndexerManager _instance;

	public static GoogleIndexerManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GoogleIndexerManager();
			}
			return _instance;
		}
	}

	private GoogleIndexerManager() : base(JavaPackageName, JavaClassName)
	{
	}

	/// <summary>
	/// Indexes a place in the app (a character, group, lullaby or the playground).
	/// </summary>
	public void IndexStaticContent(string title, string description, Uri appUri)
	{
		CallStaticMethod("indexStaticContent", title, description, appUri.ToString());
	}

	/// <summary>
	/// Indexes a video that can be watched.
	/// </summary>
	public void IndexWatchableContent(string title, string description, Uri appUri)
	{
		CallStaticMethod("indexWatchableContent", title, description, appUri.ToString());
	}
}
