using UnityEngine;

/// <summary>
/// Shares a text through the device's messaging apps via the Android bridge. The calls that return
/// a bool answer whether that app is installed and was opened.
/// </summary>
public static class SharePlugin
{
	private const string JavaClassName = "com.syvelix.bravavo.unityInterfaces.SharePluginUnityInterface";

	private static AndroidJavaClass _plugin;

	static SharePlugin()
	{
		_plugin = new AndroidJavaClass(JavaClassName);
	}

	public static bool SendFacebookMessage(string message)
	{
		return _plugin.CallStatic<bool>("sendFacebookMessage", message);
	}

	public static void SendTwitterMessage(string message)
	{
		_plugin.CallStatic("sendTwitterMessage", message);
	}

	public static bool SendWhatsappMenssage(string message)
	{
		return _plugin.CallStatic<bool>("sendWhatsappMessage", message);
	}

	public static bool SendSMSMessage(string message)
	{
		return _plugin.CallStatic<bool>("sendSMSMessage", message);
	}

	/// <summary>
	/// Opens the system share sheet, which always exists.
	/// </summary>
	public static void SendMessage(string message)
	{
		_plugin.CallStatic("sendMessage", message);
	}
}
