/*
 * Handles the phone-number step of the Latin American carrier subscription. On submit it settles
 * the carrier id, then picks the SKU and subscriber and starts the carrier auth. A state built
 * with a carrier id uses it directly. Otherwise, North Latam locations ask KiwiPurchaseManager for
 * the carrier by phone number, and other locations let the user pick it in a popup. Auth success
 * goes to the flow, a timeout moves to the pin-code state, and failures put the phone popup into
 * its error state.
 */
using System.Text.RegularExpressions;
using Syvelix.BravaVo;
using Syvelix.BravaVo.Billing;

namespace Syvelix.BravaVo {
public class LatamPhoneInputState : IPartnerSubscriptionState<LatamSubscriptionFlow>
{
	/// <summary>
	/// Text key shown before the list of supported carriers in the wrong-carrier popup.
	/// </summary>
	private const string LatamWrongCarrierKey = "ColombianWrongCarrierKey";
	/// <summary>
	/// Null or empty means the carrier is not known yet, so OnSubmit resolves it before auth.
	/// </summary>
	private string _retrievedCarrierId;
	/// <summary>
	/// Full number passed to auth: country code, DDD and phone as joined by
	/// LatamSubscriptionFlow.PhoneInputPopupSubmit. It is kept so CreatePinState can split it
	/// again.
	/// </summary>
	private string _inputPhoneNumber;

	public LatamPhoneInputState()
	{
		this._retrievedCarrierId = null;
	}

	public LatamPhoneInputState(string retrievedCarrierId)
	{
		this._retrievedCarrierId = retrievedCarrierId;
	}

	public virtual void OnEnter(LatamSubscriptionFlow manager)
	{
		
	}

	public virtual void OnSubmit(LatamSubscriptionFlow manager, string phoneNumber)
	{
		if (manager.PhoneInputPopup != null) {
			manager.PhoneInputPopup.StartCountdown();
		}
		if (!string.IsNullOrEmpty(_retrievedCarrierId)) {
			string sku = manager.GetSkuByCarrier(_retrievedCarrierId);
			var request = new AuthRequest(_retrievedCarrierId, phoneNumber, sku, string.Empty);
			Auth(request, manager);
		} else {
			RetrieveCarrierIdAndSubmit(manager, phoneNumber);
		}
	}

	private void Auth(AuthRequest request, LatamSubscriptionFlow manager)
	{
		// Carrier id "12" uses CybenoArSubscriber. All other carriers use LatamSubscriber.
		if (string.Equals(request.CarrierId, "12")) {
			manager.Subscriber = new CybenoArSubscriber();
		} else {
			manager.Subscriber = new LatamSubscriber();
		}
		_inputPhoneNumber = request.Msisdn;
		manager.SetDetectedSku(request.Sku);
		manager.Subscriber.Auth(
			request,
			manager.PhoneInputPopupSuccess, 
			(ddd, phone) => OnPhoneInputTimeOut(manager, ddd, phone),
			error => OnPhoneInputFail(manager, LocationProvider.Instance.GetString("ErrorOcurred")),
			() => OnPhoneInputFail(manager, LocationProvider.Instance.GetString("InternetNotFoundKey")));

		// Analytics
		if (manager.PhoneStepSkip) {
			AnalyticsManager.Instance.LogCarrierClickToSubscribe(request.Sku, true, false, false);
		}
		// --
	}

	private void RetrieveCarrierIdAndSubmit(LatamSubscriptionFlow manager, string phoneNumber)
	{
		if (LocationProvider.Instance.IsNorthLatam()) {
			// Both handlers are assigned before RetrieveCarrierId is called. Each handler clears
			// both first, so only one outcome is acted on.
			KiwiPurchaseManager.Instance.retrieveCarrierIdErrorEvent = error =>
			{
				UnregisterRetrieveCarrierIdEvents();
				ShowCarrierSelectPopup(phoneNumber, manager);
			};
			KiwiPurchaseManager.Instance.retrieveCarrierIdSuccessEvent = carrierId =>
			{
				UnregisterRetrieveCarrierIdEvents();
				var sku = manager.GetSkuByCarrier(carrierId);
				// A carrier id with no entry in SubscriptionData yields no SKU, so the detected
				// carrier is not one offered here.
				if (string.IsNullOrEmpty(sku)) {
					ShowWrongCarrierPopup(manager);
				} else {
					var request = new AuthRequest(carrierId, phoneNumber, sku, string.Empty);
					Auth(request, manager);
				}
			};
			KiwiPurchaseManager.Instance.RetrieveCarrierId(phoneNumber);
		} else {
			// Clears any handlers left by an earlier lookup before the manual carrier choice.
			UnregisterRetrieveCarrierIdEvents();
			
			ShowCarrierSelectPopup(phoneNumber, manager);
		}
	}

	private string MakeCarrierListString(LatamSubscriptionFlow manager)
	{
		var supportedCarriers = manager.GetSupportedCarriers();
		var supportedCarrierList = " ";
		// The last name ends with ".", the one before it with " y ", and all others with ", ". For
		// example, ["A", "B", "C"] gives " A, B y C." and ["A"] gives " A.". An empty list returns
		// " ".
		for (int i = 0; i < supportedCarriers.Count; i++) {
			var separator = string.Empty;
			
			if(i == supportedCarriers.Count - 1){
				separator = ".";
			}else if(i == supportedCarriers.Count - 2){
				separator = " y ";
			}else{
				separator = ", ";
			}
			
			var carrier = supportedCarriers[i];
			// The lazy match removes each bracketed part separately, so "A[1]B[2]" becomes "AB"
			// instead of losing everything from the first "[" to the last "]".
			var rx = new Regex(@"\[.*?\]");
			var correctCarrierName = rx.Replace(carrier, string.Empty);
			supportedCarrierList = supportedCarrierList + correctCarrierName + separator;
		}
		return supportedCarrierList;
	}

	private void ShowWrongCarrierPopup(LatamSubscriptionFlow manager)
	{
		// Puts the phone popup in its error state before the message popup listing the supported
		// carriers opens.
		OnPhoneInputFail(manager, LocationProvider.Instance.GetString("ErrorOcurred"));
		var supportedCarrierList = MakeCarrierListString(manager);
		WindowsManager.Instance.ShowMessagePopup(LocationProvider.Instance.GetString("KiwiSubscriptionFailedTitle"), LocationProvider.Instance.GetString(LatamWrongCarrierKey) + supportedCarrierList, null);
	}

	private void ShowCarrierSelectPopup(string phoneNumber, LatamSubscriptionFlow manager)
	{
		WindowsManager.Instance.ShowCarrierSelectBluePopup((selectedCarrierId, selectedSku) =>
		{
			var request = new AuthRequest(selectedCarrierId, phoneNumber, selectedSku, string.Empty);
			Auth(request, manager);
		}, () =>
		{
			// Quitting carrier selection leaves the phone popup showing the generic error rather
			// than closing it.
			OnPhoneInputFail(manager, LocationProvider.Instance.GetString("ErrorOcurred"));
			// On Quit
		}, manager.SubscriptionData);
	}

	public void UnregisterRetrieveCarrierIdEvents()
	{
		KiwiPurchaseManager.Instance.retrieveCarrierIdErrorEvent = null;
		KiwiPurchaseManager.Instance.retrieveCarrierIdSuccessEvent = null;
	}

	public virtual void OnExit(LatamSubscriptionFlow manager)
	{
		manager.RemovePhoneInputPopupActions();
		if (manager.PhoneInputPopup != null) {
			manager.PhoneInputPopup.Close();
		}
	}

	private LatamPinInputState CreatePinState(string ddd, string phone)
	{
		LocationCarrierData data = LocationProvider.Instance.CurrentCarrierBillingLocation;
		// Re-derives DDD and phone from the stored number by skipping the country-code digits.
		// With phone code 55 and DDD length 2, "5511987654321" gives DDD "11" and phone
		// "987654321". Without a stored number or a carrier location, the timeout callback's
		// values are used.
		if (!string.IsNullOrEmpty(_inputPhoneNumber) && data != null) {
			int ddiLength = data.PhoneCode.ToString().Length;
			int dddLength = data.DddLength;
			string newDdd = _inputPhoneNumber.Substring(ddiLength, dddLength);
			string newPhone = _inputPhoneNumber.Substring(ddiLength + dddLength, _inputPhoneNumber.Length - (ddiLength + dddLength));
			return new LatamPinInputState(newDdd, newPhone);
		} else {
			return new LatamPinInputState(ddd, phone);
		}
	}

	private void OnPhoneInputTimeOut(LatamSubscriptionFlow manager, string ddd, string phone)
	{
		manager.ChangeState(CreatePinState(ddd, phone));
	}

	private void OnPhoneInputFail(LatamSubscriptionFlow manager, string error)
	{
		manager.RemovePhoneInputPopupActions();
		// The carrier events are cleared before the error is shown, so later CarrierIABManager
		// callbacks no longer reach this flow.
		manager.PhoneInputPopup.OnError(error);
	}
}

}
