// Stand-in for the Android device/Java plugin classes of stores and accounts: subscription, Google and direct billing, free time, web view, account, user; not subscribed, no account, never charges
using System;
using System.Collections;
using AndroidDevice.Support;
using UnityEngine;

namespace AndroidDevice
{
	/// <summary>
	/// The subscription service finds no subscription; registering, restoring and gift cards are
	/// refused. Replies go to KiwiManager (and SubscriptionManager for gift cards).
	/// </summary>
	internal static class SubscriptionPluginUnityInterface
	{
		private const string Receiver = "KiwiManager";

		public static void checkSubscriptions() { Device.Send(Receiver, "OnCheckSubscriptionsSucceeded", string.Empty); }
		public static void fetchSubscriptions() { Device.Send(Receiver, "OnCheckSubscriptionsSucceeded", string.Empty); }
		public static void syncSubscription() { }
		public static void registerSubscriptionWithGoogle(string sku) { Device.Send(Receiver, "RegisterOnInvalidSubscription", sku); }
		public static void registerSubscriptionWithMozcaFortumo(string sku) { Device.Send(Receiver, "RegisterOnInvalidSubscription", sku); }
		public static void restoreSubscriptionWithGoogle(string sku) { Device.Send(Receiver, "RestoreOnInvalidSubscription", sku); }
		public static void restoreSubscriptionWithMozcaFortumo(string sku) { Device.Send(Receiver, "RestoreOnInvalidSubscription", sku); }

		// An empty validation answer is an invalid code.
		public static void validateGiftcard(string giftcard) { Device.Send("SubscriptionManager", "PromocodeValidationCallback", string.Empty); }

		public static string getSubscriptionType() { return string.Empty; }
		public static long getSubscriptionExpiresAtSeconds() { return 0; }
		public static string getSubscriptionExpirationString() { return string.Empty; }
	}

	/// <summary>
	/// Google Play billing: billing is supported, there are no purchases, and every purchase fails
	/// on the store's purchase screen.
	/// </summary>
	internal class GoogleIABPlugin
	{
		private const string Receiver = "GoogleIABManager";
		private static readonly GoogleIABPlugin _instance = new GoogleIABPlugin();

		public static GoogleIABPlugin instance() { return _instance; }

		public void init(bool enableLogging) { Device.Send(Receiver, "billingSupported", string.Empty); }
		public bool areSubscriptionsSupported() { return true; }
		public void queryInventory() { Device.Send(Receiver, "queryInventorySucceeded", "{\"purchases\":[]}"); }
		public void purchaseProduct(string sku, string developerPayload) { NativeScreen.Show("store purchase " + sku, Receiver, "purchaseFailed", "Billing unavailable: " + sku + " not charged"); }
	}

	/// <summary>
	/// A native screen in front of Unity (the store's purchase dialog, the account flow): Unity
	/// pauses on the next frame and resumes when the screen closes a second later; then the
	/// screen's answer reaches its receiver.
	/// </summary>
	internal class NativeScreen : MonoBehaviour
	{
		private string _name;
		private string _receiver;
		private string _method;
		private string _answer;

		public static void Show(string name, string receiver, string method, string answer)
		{
			GameObject go = new GameObject("NativeScreen");
			DontDestroyOnLoad(go);
			NativeScreen screen = go.AddComponent<NativeScreen>();
			screen._name = name;
			screen._receiver = receiver;
			screen._method = method;
			screen._answer = answer;
		}

		private IEnumerator Start()
		{
			yield return null;
			Debug.Log("[Android] " + _name + " opens");
			Engine.SendToAll("OnApplicationPause", true);
			yield return new WaitForSeconds(1f);
			Debug.Log("[Android] " + _name + " closes");
			Engine.SendToAll("OnApplicationPause", false);
			Device.Send(_receiver, _method, _answer);
			Destroy(gameObject);
		}
	}

	internal static class DirectIABPluginUnityInterface
	{
		public static void startVindiIABFlow(string objectName, string success, string error, string sku, string price, string productName, string period, string email)
		{
			Device.Send(objectName, error, "Payment unavailable: " + sku + " not charged");
		}

		public static void startStripeIABFlow(string objectName, string success, string error, string sku, string price, string productName, string period, string email)
		{
			Device.Send(objectName, error, "Payment unavailable: " + sku + " not charged");
		}
	}

	/// <summary>
	/// A countdown on the clock: setTimer(seconds) starts it, getRemainingSeconds reads it.
	/// </summary>
	internal static class FreeTimePlugin
	{
		private static DateTime _end = DateTime.MinValue;

		public static void setTimer(float seconds) { _end = DateTime.UtcNow.AddSeconds(seconds); }

		public static float getRemainingSeconds() { return (float)Math.Max(0, (_end - DateTime.UtcNow).TotalSeconds); }
	}

	/// <summary>
	/// There is no web view: each popup closes at once (WebViewPlugin.OnClosePressed).
	/// </summary>
	internal class WebViewPlugin
	{
		private static readonly WebViewPlugin _instance = new WebViewPlugin();

		public static WebViewPlugin instance() { return _instance; }

		public void showSponsoredOfferPopup(string url) { Close(url); }
		public void showSubscriptionPopup(string remoteUrl, string localUrl) { Close(remoteUrl); }
		public void showStandardPopup(string url) { Close(url); }
		public void showBlogPopup(string url) { Close(url); }

		private static void Close(string url)
		{
			Debug.Log("[Android] Web view unavailable, closed: " + url);
			Device.Send("WebViewPlugin", "OnClosePressed", string.Empty);
		}
	}

	/// <summary>
	/// The account service: no account on this device; sign-in and sign-up are refused. Replies go
	/// to LoginManager.
	/// </summary>
	internal class AccountPlugin
	{
		private const string Receiver = "LoginManager";
		private static readonly AccountPlugin _instance = new AccountPlugin();

		public static AccountPlugin instance() { return _instance; }

		public void startAccountFlow() { Debug.Log("[Android] Account flow: no account service"); }
		public void startAccountFlow(string theme) { startAccountFlow(); }
		public void startAccountFlowFromSettings() { startAccountFlow(); }
		public void startAccountFlowFromSettings(string theme) { startAccountFlow(); }
		public void signIn(string email, string password) { Device.Send(Receiver, "OnSignInError", "Sign-in unavailable"); }
		public void signUp(string email, string password) { Device.Send(Receiver, "OnSignUpError", "Sign-up unavailable"); }
		public void signInWithTokenAutomatically(string showLoggedScreen) { }
		public void signOut() { Device.Send(Receiver, "OnSignOutSuccess", string.Empty); }
		public bool hasKiwiAccount() { return false; }
		public bool isSubscribed() { return false; }
		public bool isUserLogged() { return false; }
		public string getUserEmail() { return string.Empty; }
		public string getUserName() { return string.Empty; }
		public string getAccountToken() { return string.Empty; }
		public void fetchUserAccount() { }
		public void fetchAccountToken() { }
		public void refreshAccountToken() { }
		public void fetchAccountSubscriptions() { Device.Send(Receiver, "OnFetchAccountSubscriptionsError", "No account"); }
		public void showFeedbackSharedLoginScreen() { }
		public void showTrialSubscriptionScreen() { }
		public void showOiPromotionDialog(string msisdn) { }
		public void setCountry(string country) { }
		public void setLanguage(string language) { }
	}

	internal static class KiwiUserPluginUnityInterface
	{
		public static void fetchProfile() { }
		public static void fetchUserPrivateSettings() { }
		public static string getGoogleAccountEmail() { return string.Empty; }
	}
}
