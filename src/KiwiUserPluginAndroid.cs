/// <summary>
/// Android implementation of IKiwiUserPlugin: passes its Java package and class names to the
/// PluginAndroid base and forwards each method as a CallStaticMethod call, returning the string
/// result for the email query.
/// </summary>
public class KiwiUserPluginAndroid : PluginAndroid, IKiwiUserPlugin
{
	private const string javaPackageName 	= "com.syvelix.playkids.kiwi";
	private const string javaClassName 		= "KiwiUserPluginUnityInterface";

	public KiwiUserPluginAndroid() : base(javaPackageName, javaClassName)
	{
	}
	
	public void FetchProfile()
	{
		CallStaticMethod("fetchProfile");
	}

	public void FetchUserPrivateSettings()
	{
		CallStaticMethod("fetchUserPrivateSettings");
	}

	public string GetGoogleAccountEmail()
	{
		return CallStaticMethod<string>("getGoogleAccountEmail");
	}
}
