using UnityEngine;

/// <summary>
/// Crash report breadcrumbs, keys and non-fatal exceptions, handed to the native crash reporter.
/// </summary>
public static class CrashlyticsPlugin
{
	private const string JavaClassName = "com.syvelix.bravavo.unityInterfaces.CrashlyticsPluginUnityInterface";

	private static AndroidJavaClass _plugin;

	static CrashlyticsPlugin()
	{
		_plugin = new AndroidJavaClass(JavaClassName);
	}

	/// <summary>
	/// Adds a breadcrumb such as ("Scene", "World") to the next crash report.
	/// </summary>
	public static void Log(string category, string message)
	{
		_plugin.CallStatic("log", category, message);
	}

	/// <summary>
	/// Reports a caught exception without crashing.
	/// </summary>
	public static void LogException(string message, string stackTrace)
	{
		_plugin.CallStatic("logException", message, stackTrace);
	}

	/// <summary>
	/// A key shown with every later report, e.g. ("Country", "BR").
	/// </summary>
	public static void SetString(string key, string value)
	{
		_plugin.CallStatic("setString", key, value);
	}
}
