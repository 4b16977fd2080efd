/// <summary>
/// Where the content tree is downloaded from. Each URL holds "{0}" for the content location:
/// "global" or the lower-case country code. The defaults point at the production content host; a
/// host of another setup assigns its own URLs before the content loads.
/// </summary>
public static class AppInfo
{
	private const string ProductionHost = "https://assets.cdn.example/";
	private const string ContentFolder = "bravavo_unity/content/";

	private static string _mainJsonUrl = ProductionHost + ContentFolder + "{0}/main.json";
	private static string _videoGroupsUrl = ProductionHost + ContentFolder + "{0}/videogroups.json";

	public static string MainJsonUrl
	{
		get { return _mainJsonUrl; }
		set { _mainJsonUrl = value; }
	}

	public static string VideoGroupsUrl
	{
		get { return _videoGroupsUrl; }
		set { _videoGroupsUrl = value; }
	}
}
