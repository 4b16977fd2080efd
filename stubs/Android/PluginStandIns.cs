// Stand-in for the Android device's Java plugins (crash reports, attribution, indexing, share, referral, screenshots, app launcher, Flurry): reports go to the log, no messaging apps, referral links made from what they are given and no rewards
using System;
using AndroidDevice.Support;
using UnityEngine;

namespace AndroidDevice
{
	internal static class CrashlyticsPluginUnityInterface
	{
		public static void log(string category, string message) { Debug.Log("[Crashlytics] " + category + ": " + message); }
		public static void logException(string message, string stackTrace) { Debug.Log("[Crashlytics] exception " + message + "\n" + stackTrace); }
		public static void setString(string key, string value) { Debug.Log("[Crashlytics] " + key + " = " + value); }
	}

	internal static class AdjustPluginUnityInterface
	{
		public static void trackEvent(string name) { Debug.Log("[Adjust] " + name); }
	}

	internal static class GoogleIndexerPluginUnityInterface
	{
		public static void indexStaticContent(string title, string description, string uri) { Debug.Log("[Indexing] " + title + " (" + description + "): " + uri); }
		public static void indexWatchableContent(string title, string description, string uri) { Debug.Log("[Indexing] video " + title + " (" + description + "): " + uri); }
	}

	/// <summary>
	/// No messaging apps are installed; the system share sheet only shows in the log.
	/// </summary>
	internal static class SharePluginUnityInterface
	{
		public static bool sendFacebookMessage(string message) { return false; }
		public static void sendTwitterMessage(string message) { Debug.Log("[Share] Twitter not installed: " + message); }
		public static bool sendWhatsappMessage(string message) { return false; }
		public static bool sendSMSMessage(string message) { return false; }
		public static void sendMessage(string message) { Debug.Log("[Share] " + message); }
	}

	/// <summary>
	/// The link service: a referral link is made from the name and channel it is given; there are
	/// no rewards to load and no credits.
	/// </summary>
	internal static class BranchPluginUnityInterface
	{
		public static void createReferralLink(string objectName, string success, string error, string name, string channel)
		{
			Device.Send(objectName, success, "https://link.example/referral?name=" + Uri.EscapeDataString(name) + "&channel=" + channel);
		}

		// No referral named this user: no referrer, no credits.
		public static void loadRewards(string objectName, string success, string error) { Device.Send(objectName, success, string.Empty); }
		public static int getCredits() { return 0; }
		public static void redeemRewards(int credits) { Debug.Log("[Branch] redeem " + credits); }
	}

	internal static class ScreenshotPluginUnityInterface
	{
		public static void addToGallery(string path) { Debug.Log("[Gallery] " + path); }
	}

	/// <summary>
	/// No other apps are installed.
	/// </summary>
	internal static class AppLauncherPluginUnityInterface
	{
		public static bool isAppInstalled(string bundleId) { return false; }
		public static void launchApp(string bundleId, string urlScheme) { Debug.Log("[AppLauncher] " + bundleId + " not installed (" + urlScheme + ")"); }
	}

	internal static class FlurryAgentUnityInterface
	{
		public static void onStartSession() { Debug.Log("[Flurry] session starts"); }
		public static void onEndSession() { Debug.Log("[Flurry] session ends"); }
	}
}
