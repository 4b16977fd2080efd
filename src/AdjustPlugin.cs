/// <summary>
/// Reports events to the Adjust attribution SDK through the Android bridge.
/// </summary>
public class AdjustPlugin : PluginAndroid
{
	private const string JavaPackageName = "com.syvelix.bravavo.unityInterfaces";
	private const string JavaClassName = "AdjustPluginUnityInterface";

	private static AdjustPlugin _instance;

	public static AdjustPlugin Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AdjustPlugin();
			}
			return _instance;
		}
	}

	private AdjustPlugin() : base(JavaPackageName, JavaClassName)
	{
	}

	public void LogEvent(AdjustEvent adjustEvent)
	{
		CallStaticMethod("trackEvent", adjustEvent.ToString());
	}
}
