namespace Syvelix.BravaVo
{
	/// <summary>
	/// One Flurry analytics session, opened and closed on the native SDK through the Android bridge.
	/// </summary>
	public class FlurryAgent : PluginAndroid
	{
		private const string JavaPackageName = "com.syvelix.bravavo.unityInterfaces";
		private const string JavaClassName = "FlurryAgentUnityInterface";

		public FlurryAgent() : base(JavaPackageName, JavaClassName)
		{
		}

		public void StartSession()
		{
			CallStaticMethod("onStartSession");
		}

		public void EndSession()
		{
			CallStaticMethod("onEndSession");
		}
	}
}
