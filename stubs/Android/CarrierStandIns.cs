// Stand-in for the Android device's Java plugins of carrier and partner billing: carrier billing, carrier purchase (and Argentina's), partner validation, Fortumo, Boku; a carrier texts the PIN and then refuses it, nothing is ever charged
using System.Collections.Generic;
using AndroidDevice.Support;

namespace AndroidDevice
{
	/// <summary>
	/// Carrier billing: no SIM, so the texted PIN is never read and the user is asked for it; the
	/// carrier refuses every PIN (11, invalid PIN code). The one-click, SMS and cancel requests fail.
	/// </summary>
	internal class CarrierIABPlugin
	{
		private const string Receiver = "CarrierIABManager";
		private const string InvalidPinCode = "11";
		private static readonly CarrierIABPlugin _instance = new CarrierIABPlugin();

		public static CarrierIABPlugin instance() { return _instance; }

		public void subscribe(string phoneNumber, string sku, string carrierId) { Device.Send(Receiver, "SubscribePinCodeCaptureTimedOut", Carrier.PhoneJson(phoneNumber)); }
		public void subscribeSubmitPinCode(string pinCode) { Device.Send(Receiver, "SubscribeFailed", InvalidPinCode); }
		public void restore(string phoneNumber, string sku, string carrierId) { Device.Send(Receiver, "RestorePinCodeCaptureTimedOut", Carrier.PhoneJson(phoneNumber)); }
		public void restoreByPhone(string phoneNumber) { Device.Send(Receiver, "RestorePinCodeCaptureTimedOut", Carrier.PhoneJson(phoneNumber)); }
		public void restoreByPhoneAndCarrierId(string phoneNumber, long carrierId) { Device.Send(Receiver, "RestorePinCodeCaptureTimedOut", Carrier.PhoneJson(phoneNumber)); }
		public void restoreSubmitPinCode(string pinCode) { Device.Send(Receiver, "RestoreFailed", InvalidPinCode); }
		public void requestPinCode(long phoneNumber, string sku) { Device.Send(Receiver, "SendPincodeError", string.Empty); }
		public void subscribeInOneClick(string sku) { Device.Send(Receiver, "SubscribeInOneClickFail", string.Empty); }
		public void sendSMS(string sku) { Device.Send(Receiver, "SmsFailedEvent", string.Empty); }
		public void cancel() { Device.Send(Receiver, "CancelFailed", "No subscription"); }
		public string getPhoneNumber() { return string.Empty; }
		public string getCarrierId() { return string.Empty; }
		public string getCarrierName() { return string.Empty; }
		public void checkPendingSubscription() { }
		public void setPendingSubscriptionWaitTimeMs(int milliseconds) { }
	}

	/// <summary>
	/// The carrier purchase service: it texts a PIN that the app cannot read and refuses every
	/// PIN; it finds no carrier for a number and no phone number for the device, and validates no
	/// partner subscription.
	/// </summary>
	internal class KiwiPurchasePlugin
	{
		private const string Receiver = "KiwiPurchaseManager";
		private const string NoCarrier = "Carrier billing unavailable";
		private static readonly KiwiPurchasePlugin _instance = new KiwiPurchasePlugin();

		public static KiwiPurchasePlugin instance() { return _instance; }

		public void subscribeWithAuthentication(string sku, string carrierId, string msisdn, string pinCodeTimeout) { Device.Send(Receiver, "SubscribePinCodeTimeOut", string.Empty); }
		public void subscribeWithPincode(string pinCode) { Device.Send(Receiver, "SubscriptionError", "INVALID_PINCODE"); }
		public void subscribeBySmt(string sku, string carrierId) { Device.Send(Receiver, "SubscriptionError", NoCarrier); }
		public void cancelSubscription() { Device.Send(Receiver, "SubscriptionCancelError", "No subscription"); }
		public void cancelSubscriptionBySmt(string sku, string carrierId) { Device.Send(Receiver, "SubscriptionCancelError", "No subscription"); }
		public void retrieveSmtPhoneNumber(string carrierId) { Device.Send(Receiver, "RetrieveSMTPhoneNumberError", string.Empty); }
		public void retrieveCarrierId(string phoneNumber) { Device.Send(Receiver, "RetrieveCarrierIdError", "ERROR_COULD_NOT_DETECT_CARRIER"); }
		public void validatePartnerSubscription(string sku, string msisdn, long carrierId) { Device.Send(Receiver, "ValidatePartnerSubscriptionError", "NO_SUBSCRIPTION_FOUND"); }
	}

	/// <summary>
	/// Argentina's carrier purchase service: it texts a PIN that the app cannot read and refuses
	/// every PIN.
	/// </summary>
	internal class KiwiPurchaseCybenoArPlugin
	{
		private const string Receiver = "KiwiPurchaseCybenoArManager";
		private static readonly KiwiPurchaseCybenoArPlugin _instance = new KiwiPurchaseCybenoArPlugin();

		public static KiwiPurchaseCybenoArPlugin instance() { return _instance; }

		public void subscribeWithAuthentication(string sku, string msisdn, string pinCodeTimeout) { Device.Send(Receiver, "SubscriptionPinCodeTimeOut", string.Empty); }
		public void subscribeWithPincode(string pinCode) { Device.Send(Receiver, "SubscriptionError", "11"); }
		public void cancelSubscription() { Device.Send(Receiver, "CancellationError", "No subscription"); }
		public bool isCancellable() { return false; }
		public void checkPendingCancellation() { }
		public void checkPendingSubscription() { }
	}

	/// <summary>
	/// Keeps the partner the game sets (none at first); a partner set waits for validation, which
	/// the purchase service refuses.
	/// </summary>
	internal static class PartnerPluginInterface
	{
		private static string _sku = string.Empty;
		private static string _msisdn = string.Empty;

		public static bool isPendingValidation() { return _sku.Length > 0; }

		public static void setPartner(string sku, string msisdn)
		{
			_sku = sku ?? string.Empty;
			_msisdn = msisdn ?? string.Empty;
		}

		public static string getPartnerInfoJson() { return Device.Json("partner_sku", _sku, "partner_msisdn", _msisdn, "partner_carrier", string.Empty); }
	}

	/// <summary>
	/// Fortumo sells its French product on this device and refuses to charge it.
	/// </summary>
	internal static class FortumoPluginUnityInterface
	{
		private const string Sku = "com.syvelix.bravavo.sbs.fortumo.fr.1";

		public static string getSkus() { return Sku; }
		public static bool isSupported(string sku) { return sku == Sku; }
		public static void subscribe(string objectName, string success, string error, string sku) { Device.Send(objectName, error, "Fortumo unavailable: " + sku + " not charged"); }
	}

	/// <summary>
	/// Boku sells its British product and refuses to charge it.
	/// </summary>
	internal static class BokuPluginUnityInterface
	{
		public static string getSkus() { return "com.syvelix.bravavo.sbs.boku.gb.1"; }
		public static void subscribe(string objectName, string success, string error, string sku) { Device.Send(objectName, error, "Boku unavailable: " + sku + " not charged"); }
	}
}

namespace AndroidDevice.Support
{
	/// <summary>
	/// What the carrier knows of a number: the device's country, its calling code and the length of
	/// its national numbers.
	/// </summary>
	internal static class Carrier
	{
		private static readonly Dictionary<string, string[]> Plans = new Dictionary<string, string[]> {
			{ "BR", new[] { "55", "11" } }, { "MX", new[] { "52", "10" } }, { "AR", new[] { "54", "10" } }, { "CL", new[] { "56", "9" } },
			{ "UY", new[] { "598", "8" } }, { "PY", new[] { "595", "9" } }, { "CO", new[] { "57", "10" } }, { "PE", new[] { "51", "9" } },
			{ "EC", new[] { "593", "9" } }, { "DO", new[] { "1", "10" } }, { "GT", new[] { "502", "8" } }, { "NI", new[] { "505", "8" } },
			{ "HN", new[] { "504", "8" } }, { "SV", new[] { "503", "8" } }, { "CR", new[] { "506", "8" } }, { "PA", new[] { "507", "8" } } };

		/// <summary>
		/// The number as the carrier reports it, {"ddd", "number"}: national (a number longer than the
		/// country's numbers drops its calling code), the first two digits as the area code.
		/// </summary>
		public static string PhoneJson(string phoneNumber)
		{
			string number = phoneNumber ?? string.Empty;
			string[] plan;
			if (Plans.TryGetValue(Device.LocationCode, out plan) && number.StartsWith(plan[0]) && number.Length > int.Parse(plan[1])) {
				number = number.Substring(plan[0].Length);
			}
			string ddd = number.Length > 2 ? number.Substring(0, 2) : string.Empty;
			return Device.Json("ddd", ddd, "number", number.Substring(ddd.Length));
		}
	}
}
