using UnityEngine;

/// <summary>
/// Android side of the native device calls the iOS build makes through its native plugin.
/// </summary>
public static class AndroidNativeIOSPlugin
{
	/// <summary>
	/// With auto sleep on the screen follows the system's sleep setting; off, it stays awake. On
	/// Android both map to the screen sleep timeout.
	/// </summary>
	public static void ToggleIdleAutoSleep(bool autoSleep)
	{
		Screen.sleepTimeout = autoSleep ? SleepTimeout.SystemSetting : SleepTimeout.NeverSleep;
	}
}
