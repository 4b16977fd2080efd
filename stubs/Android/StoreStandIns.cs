// Stand-in for the Android device/Java plugin classes of stores and accounts: subscription, Google and direct billing, free time, web view, account, user; not subscribed, accounts kept in the data folder, never charges
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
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
		public void purchaseProduct(string sku, string developerPayload) { VideoPlayback.Play(1f, "Store purchase " + sku, () => Device.Send(Receiver, "purchaseFailed", "Billing unavailable: " + sku + " not charged")); }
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
	/// The web view: a page stays open in front of the game until the user closes it (back:
	/// OnClosePressed) or the page answers the game (Answer).
	/// </summary>
	public class WebViewPlugin
	{
		private static readonly WebViewPlugin _instance = new WebViewPlugin();
		private static NativeScreen _page;

		public static WebViewPlugin instance() { return _instance; }

		public void showSponsoredOfferPopup(string url) { Show(url); }
		public void showSubscriptionPopup(string remoteUrl, string localUrl) { Show(remoteUrl); }
		public void showStandardPopup(string url) { Show(url); }
		public void showBlogPopup(string url) { Show(url); }

		private static void Show(string url)
		{
			Debug.Log("[Android] Web view shows " + url);
			_page = NativeScreen.Open("WebView", url, false, () => {
				_page = null;
				Device.Send("WebViewPlugin", "OnClosePressed", string.Empty);
			});
		}

		/// <summary>
		/// The open page answers the game as its script does through the Java bridge (UnitySendMessage
		/// to WebViewPlugin: an offer chosen, the offer's success, the first offer confirmed), and
		/// closes. Returns what the player prints.
		/// </summary>
		public static string Answer(string method, string text)
		{
			if (_page == null) {
				return "no web page open";
			}
			_page.Close();
			_page = null;
			Device.Send("WebViewPlugin", method, text);
			return string.Empty;
		}
	}

	/// <summary>
	/// The account service: accounts (e-mail and password) and the signed-in account's token are
	/// kept in Accounts.json in the data folder. Sign-up creates an account, sign-in needs its e-mail
	/// and password, the saved token signs in again on a later launch; refusals carry the service's
	/// error codes. The native account flow and trial screen are screens the user goes through and
	/// closes. Replies go to LoginManager.
	/// </summary>
	internal class AccountPlugin
	{
		private const string Receiver = "LoginManager";
		private const string InvalidCredential = "SERVER_ERROR_INVALID_CREDENTIAL";
		private const string DeviceEmail = "parent@example.com";
		private static readonly AccountPlugin _instance = new AccountPlugin();

		public static AccountPlugin instance() { return _instance; }

		private class Store
		{
			public Dictionary<string, string> Accounts { get; set; } = new Dictionary<string, string>();
			public string Email { get; set; }
			public string Token { get; set; }
		}

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "Accounts.json"); } }

		private static Store Load() { return File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store(); }

		private static void Save(Store store) { File.WriteAllText(FilePath, JsonSerializer.Serialize(store)); }

		// The user goes through the flow's screens and ends signed in: with the device's e-mail,
		// signed up there, when no account was signed in.
		public void startAccountFlow()
		{
			VideoPlayback.Play(1f, "Account flow", () => {
				Store store = Load();
				if (string.IsNullOrEmpty(store.Token)) {
					if (!store.Accounts.ContainsKey(DeviceEmail)) {
						store.Accounts[DeviceEmail] = Guid.NewGuid().ToString("N").Substring(0, 8);
					}
					store.Email = DeviceEmail;
					store.Token = Guid.NewGuid().ToString("N");
					Save(store);
				}
				Device.Send(Receiver, "OnAccountFlowFinishedSuccessfuly", string.Empty);
			});
		}
		public void startAccountFlow(string theme) { startAccountFlow(); }
		public void startAccountFlowFromSettings() { startAccountFlow(); }
		public void startAccountFlowFromSettings(string theme) { startAccountFlow(); }

		public void signUp(string email, string password)
		{
			Store store = Load();
			if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password)) {
				Device.Send(Receiver, "OnSignUpError", "INVALID_PARAMETERS");
			} else if (store.Accounts.ContainsKey(email)) {
				Device.Send(Receiver, "OnSignUpError", "SERVER_ERROR_CREDENTIAL_ALREADY_EXISTS");
			} else {
				store.Accounts[email] = password;
				Save(store);
				Device.Send(Receiver, "OnSignUpSuccess", email);
			}
		}

		public void signIn(string email, string password)
		{
			Store store = Load();
			string known;
			if (email == null || !store.Accounts.TryGetValue(email, out known) || known != password) {
				Device.Send(Receiver, "OnSignInError", InvalidCredential);
				return;
			}
			store.Email = email;
			store.Token = Guid.NewGuid().ToString("N");
			Save(store);
			Device.Send(Receiver, "OnSignInSuccess", email);
		}

		public void signInWithTokenAutomatically(string showLoggedScreen)
		{
			Store store = Load();
			if (!string.IsNullOrEmpty(store.Token)) {
				Device.Send(Receiver, "OnSignInSuccess", store.Email);
			}
		}

		public void signOut()
		{
			Store store = Load();
			store.Email = null;
			store.Token = null;
			Save(store);
			Device.Send(Receiver, "OnSignOutSuccess", string.Empty);
		}

		public bool hasKiwiAccount() { return isUserLogged(); }
		public bool isSubscribed() { return false; }
		public bool isUserLogged() { return !string.IsNullOrEmpty(Load().Token); }
		public string getUserEmail() { return Load().Email ?? string.Empty; }
		public string getUserName() { return getUserEmail(); }
		public string getAccountToken() { return Load().Token ?? string.Empty; }
		public void fetchUserAccount() { }
		public void fetchAccountToken() { }
		public void refreshAccountToken() { }

		// A signed-in account has no subscription (an empty SKU).
		public void fetchAccountSubscriptions()
		{
			if (isUserLogged()) {
				Device.Send(Receiver, "OnFetchAccountSubscriptionsSuccess", string.Empty);
			} else {
				Device.Send(Receiver, "OnFetchAccountSubscriptionsError", InvalidCredential);
			}
		}

		public void showFeedbackSharedLoginScreen() { }
		public void showTrialSubscriptionScreen() { VideoPlayback.Play(1f, "Trial subscription screen"); }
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
