using System;
using System.Collections;
using System.Collections.Generic;
using Syvelix.BravaVo;
using Syvelix.BravaVo.Billing;
using UnityEngine;

namespace Syvelix.BravaVo {

/// <summary>
/// Initial state. It picks the carrier, opens the phone popup, then hands over to
/// LatamPhoneInputState.
/// </summary>
public class LatamCarrierBillingInputState : LatamPhoneInputState
{
	private const string GenericSku = "com.syvelix.playkids.sbs.*.{0}.*";
	private string _selectedCarrierId = string.Empty;

	public override void OnEnter(LatamSubscriptionFlow manager)
	{
		// In the South Cone and Chile, a null SubscriptionData shows nothing. Elsewhere a
		// multi-carrier hub skips the carrier pick and goes straight to phone input.
		if (LocationProvider.Instance.IsSouthCone() || LocationProvider.Instance.IsCountry("CL")) {
			if (manager.SubscriptionData != null) {
				if (manager.SingleCarrier) {
					PreShowSingleCarrier(manager);
				} else {
					PreShowMultiCarrier(manager);
				}
			}
		} else {
			if (manager.SingleCarrier) {
				PreShowSingleCarrier(manager);
			} else {
				ShowPhoneInput(manager);
			}
		}
	}

	private void PreShowMultiCarrier(LatamSubscriptionFlow manager)
	{
		WindowsManager.Instance.ShowCarrierSelectBluePopup((selectedCarrierId, selectedSku) =>
		{
			_selectedCarrierId = selectedCarrierId;
			manager.UpdateFootNoteByCarrierId(_selectedCarrierId);
			ShowPhoneInput(manager);
		}, () =>
		{
			// OnQuit
		}, manager.SubscriptionData);
	}

	private void PreShowSingleCarrier(LatamSubscriptionFlow manager)
	{
		_selectedCarrierId = manager.SubscriptionData[0].CarrierId;
		manager.UpdateFootNoteByCarrierId(_selectedCarrierId);
		ShowPhoneInput(manager);
	}

	public override void OnExit(LatamSubscriptionFlow manager)
	{
		// Exit only if Phone step skipped
		if (manager.PhoneStepSkip) {
			base.OnExit(manager);
		}
	}

	public IEnumerator DelayedPhoneInputSubmit(LatamSubscriptionFlow manager, string phone)
	{
		manager.PhoneInputPopup.StartCountdown();
		yield return new WaitForSeconds(1.0f);
		base.OnSubmit(manager, phone);
	}

	private void ShowPhoneInput(LatamSubscriptionFlow manager)
	{
		manager.PhoneInputPopup = WindowsManager.Instance.CreateCarrierBillingPhoneInputPopup(
			string.Empty, 
			string.Empty, 
			manager.DddNineDigits, 
			false, 
			manager.PhoneInputBluePopupSubmit, 
			manager.ClosePhoneInputPopup, 
			SubscriptionAction.SubscriptionPopupFlowTemplate.Blue, 
			manager.FootNote);

		// Analytics
		var eventParamenters = new Dictionary<string, string>();
		eventParamenters.Add("Popup Type", AnalyticsManager.Instance.SubscriptionPopupType);
		eventParamenters.Add("SKU", GetGenericSku());
		AnalyticsManager.Instance.LogEvent("Click to Subscribe", eventParamenters, EventCategory.ENGAGEMENT, true);

		// Reset for each showing, because only RetrievePhoneNumberAndroidAPI sets it to true.
		manager.PhoneStepSkip = false;
		if (!manager.IsRestore && SubscriptionManager.Instance.AllowPhoneNumberRetrieval) {
			AnalyticsManager.Instance.LogCarrierClickToSubscribe(GetGenericSku(), false, false, false);
		}
		// --

		// Tries to retrieve the phone number before moving to the
		// phone input popup.
		if (PlatformUtils.IsConnectedVia3G()) {
			// On 3G the number is first read from the carrier, which prefills and locks the field.
			RetrievePhoneNumberSMT(manager);
		} else {
			ChangeState(manager);
		}
	}

	private void RetrievePhoneNumberSMT(LatamSubscriptionFlow manager)
	{
		Action clearRetrieveSMTPhoneNumberEvents = () => {
			KiwiPurchaseManager.Instance.retrieveSMTPhoneNumberSuccessEvent = null;
			KiwiPurchaseManager.Instance.retrieveSMTPhoneNumberErrorEvent = null;
		};

		// Retrieves phone number
		KiwiPurchaseManager.Instance.retrieveSMTPhoneNumberSuccessEvent = phone =>
		{
			// Both events are cleared first so a second callback cannot change state again.
			Extensions.Fire(clearRetrieveSMTPhoneNumberEvents);

			LocationCarrierData currentCarrierData = LocationProvider.Instance.CurrentCarrierBillingLocation;
			if (currentCarrierData != null)
			{
				// The number must be longer than 2 characters. The prefix removed is as long as
				// PhoneCode has digits: PhoneCode 55 turns "5511912345678" into "11912345678".
				if (!string.IsNullOrEmpty(phone) && phone.Length > 2) {
					// Removes the first characters of the phone number,
					// which are "55" and "54" for Brazil and Argentina,
					// respectively.
					var phoneNoMsisdn = phone.Substring(currentCarrierData.PhoneCode.ToString().Length);

					// Designates the first inserted number as "0". "0" is
					// supposed to show up when the user uses the regular
					// phone number in a call (by dialing 0 first).
					if (LocationProvider.Instance.IsCountry("EC")) {
						manager.PhoneInputPopup.SetPhone("0" + phoneNoMsisdn);
					} else {
						manager.PhoneInputPopup.SetPhone(phoneNoMsisdn);
					}

					// Blocks the field so the user cannot edit it.
					manager.PhoneInputPopup.BlockPhoneInput();
				}
				
				// Uses the location's carrier id, which skips the carrier lookup, even when no
				// phone number was read.
				manager.ChangeState(new LatamPhoneInputState(currentCarrierData.SmtCarrierId));
			}
			else if (!string.IsNullOrEmpty(phone) && phone.Length > 2) {
				// Removes the first characters of the phone number,
				// which are "55" and "54" for Brazil and Argentina,
				// respectively.
				manager.PhoneInputPopup.SetPhone(phone.Substring(2));

				// Blocks the field so the user cannot edit it.
				manager.PhoneInputPopup.BlockPhoneInput();
			}
		};
		KiwiPurchaseManager.Instance.retrieveSMTPhoneNumberErrorEvent = () =>
		{
			Extensions.Fire(clearRetrieveSMTPhoneNumberEvents);

			ChangeState(manager);
		};
		LocationCarrierData currentLocation = LocationProvider.Instance.CurrentCarrierBillingLocation;
		// With no carrier billing location, no retrieval is attempted and the flow moves on
		// without a prefilled number.
		if (currentLocation != null) {
			KiwiPurchaseManager.Instance.RetrieveSmtPhoneNumber(currentLocation.SmtCarrierId);
		} else {
			Extensions.Fire(clearRetrieveSMTPhoneNumberEvents);

			ChangeState(manager);
			Debug.Log("Carrier billing not supported for this country!");
		}
	}

	private void ChangeState(LatamSubscriptionFlow manager)
	{
		// With no carrier chosen, the next state has to look up the carrier from the number.
		if (string.IsNullOrEmpty(_selectedCarrierId))
		{
			manager.ChangeState(new LatamPhoneInputState());
		}
		else
		{
			manager.ChangeState(new LatamPhoneInputState(_selectedCarrierId));
		}
	}

	private string RetrievePhoneNumberAndroidAPI(LatamSubscriptionFlow manager)
	{
		// Retrieves phone number
		string phone = CarrierIAB.GetPhoneNumber();
		if (!string.IsNullOrEmpty(phone)) {
			// In order to have correct DDI, DDD and phone
			// we should remove extra character starting phone.
			// But phoneNumber has the form "+0000000",
			// which means the remove is always valid.
			if (phone[0].Equals('+')) {
				phone = phone.Substring(1);
			}
			// PhoneStepSkip is true only when the retrieved number is a valid MSISDN for the
			// popup.
			manager.PhoneStepSkip = manager.PhoneInputPopup.IsValidMsisdn(phone);
		}
		return phone;
	}

	public static string GetGenericSku()
	{
		// For example, location code "BR" gives "com.syvelix.playkids.sbs.*.br.*".
		string countryCode = LocationProvider.Instance.CurrentContentLocation.LocationCode.ToLower();
		return string.Format(GenericSku, countryCode);
	}
}

}
