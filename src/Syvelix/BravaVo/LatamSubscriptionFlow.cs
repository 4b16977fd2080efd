/*
 * Drives the Latin American carrier-billing subscription as a state machine. The constructor
 * copies the hub action's items into CarrierSubscriptionData along with the phone-format settings.
 * Start enters LatamCarrierBillingInputState, and ChangeState exits the current state before
 * entering the next. Phone and pin submissions from the popups are forwarded to the current
 * state's OnSubmit. Results leave through the inherited events successEvent, successPinCodeEvent,
 * failPinCodeEvent and finishEvent, after the matching CarrierIABManager events are cleared.
 */
using System;
using System.Collections.Generic;
using Syvelix.BravaVo;
using Syvelix.BravaVo.Billing;
using UnityEngine;

namespace Syvelix.BravaVo {

public class LatamSubscriptionFlow : RestoreByPinCodeFlow
{
	/// <summary>
	/// 120000 ms is two minutes; only a configured wait longer than this is passed to CarrierIAB.
	/// </summary>
	private const int PendingSubscriptionWaitTimeMsMinimum = 120000;
	private string _detectedSku;
	private IPartnerSubscriptionState<LatamSubscriptionFlow> _state;
	private SubscriberInterface _subscriber;
	/// <summary>
	/// Raw hub items, kept so UpdateFootNoteByCarrierId can look up a footnote by carrier id later.
	/// </summary>
	private SubscriptionItem[] _subscriptionItems;

	public CarrierBillingPhoneInputPopup PhoneInputPopup {
		get;
		set;
	}

	public CarrierBillingPinInputPopup PinInputPopup {
		get;
		set;
	}

	public CarrierBillingPinNotReceivedOrangePopup PinNotReceivedOrangePopup {
		get;
		set;
	}

	public bool IsRestore {
		get;
		private set;
	}

	public CarrierSubscriptionData[] SubscriptionData {
		get;
		private set;
	}

	public List<string> DddNineDigits {
		get;
		private set;
	}

	public string LinkText {
		get;
		private set;
	}

	public string LinkUrl {
		get;
		private set;
	}

	public int DddLength {
		get;
		private set;
	}

	public int PhoneLength {
		get;
		private set;
	}

	public string FootNote {
		get;
		private set;
	}

	public int CountryCode {
		get;
		private set;
	}

	public SubscriptionAction.SubscriptionPopupFlowTemplate Template {
		get;
		private set;
	}

	/// <summary>
	/// Cleared each time the phone popup is shown. When true, LatamCarrierBillingInputState.OnExit
	/// runs the base exit, and Auth logs an extra click-to-subscribe event.
	/// </summary>
	public bool PhoneStepSkip {
		get;
		set;
	}

	public int PendingSubscriptionWaitTimeMs {
		get;
		set;
	}

	public string DetectedSku {
		get {
			return _detectedSku;
		}
	}

	public bool SingleCarrier {
		get;
		private set;
	}

	public SubscriberInterface Subscriber {
		get {
			return _subscriber;
		}
		set {
			this._subscriber = value;
		}
	}

	public LatamSubscriptionFlow(bool isRestore, ShowCarrierHubAction carrierHubAction, SubscriptionAction.SubscriptionPopupFlowTemplate template, bool singleCarrier)
	{
		_subscriptionItems = carrierHubAction.Items;
		this.SubscriptionData = new CarrierSubscriptionData[carrierHubAction.Items.Length];
		for (int i = 0; i < SubscriptionData.Length; i++) {
			// Carrier ids are stored as strings so they compare directly with the ids coming from
			// popups and KiwiPurchaseManager.
			this.SubscriptionData[i] = new CarrierSubscriptionData(_subscriptionItems[i].Sku, _subscriptionItems[i].CarrierId.ToString(), _subscriptionItems[i].Name);
		}

		this.IsRestore = isRestore;
		this.DddNineDigits = carrierHubAction.DddNineDigits;
		this.DddLength = carrierHubAction.DddLength;
		this.PhoneLength = carrierHubAction.PhoneNumberLength;
		// Items must have at least one entry: index 0 supplies the link and the default footnote,
		// and an empty array throws here.
		this.LinkText = _subscriptionItems[0].LinkText;
		this.LinkUrl = _subscriptionItems[0].LinkUrl;
		this.FootNote = _subscriptionItems[0].FootNote;
		this.CountryCode = carrierHubAction.CountryCode;
		this.Template = template;
		this.PendingSubscriptionWaitTimeMs = carrierHubAction.PendingSubscriptionWaitTimeMs;
		this.SingleCarrier = singleCarrier;
		this.PhoneStepSkip = false;
	}

	public override void Start()
	{
		// Configures the amount of time to wait in case the
		// pending subscription is present.
		if (PendingSubscriptionWaitTimeMs > PendingSubscriptionWaitTimeMsMinimum) {
			CarrierIAB.SetPendingSubscriptionWaitTime(PendingSubscriptionWaitTimeMs);
		}

		// Creating initial state
		_state = new LatamCarrierBillingInputState();
		_state.OnEnter(this);
	}

	public void Restart()
	{
		// Unlike Start, Restart exits the current state first, so Start must already have run.
		_state.OnExit(this);
		_state = new LatamCarrierBillingInputState();
		_state.OnEnter(this);
	}

	public void UpdateFootNoteByCarrierId(string carrierId)
	{
		foreach (var item in _subscriptionItems) {
			var itemCarrierId = item.CarrierId.ToString();
			// The first matching item wins; with no match, FootNote keeps its previous value.
			if (itemCarrierId.Equals(carrierId)) {
				FootNote = item.FootNote;
				break;
			}
		}
	}

	public void ChangeState(IPartnerSubscriptionState<LatamSubscriptionFlow> newState)
	{
		// A null state is ignored and the current state stays active.
		if (newState != null) {
			// Exit from old state
			_state.OnExit(this);

			// Set new state
			_state = newState;

			// Enter new state
			_state.OnEnter(this);
		}
	}

	public void PhoneInputBluePopupSubmit(string ddd, string phone)
	{
		PhoneInputPopupSubmit(ddd, phone);
	}

	public void PhoneInputPopupSubmit(string ddd, string phone)
	{
		// For example, CountryCode 55, ddd "11" and phone "987654321" give "5511987654321".
		string phoneNumber = string.Format("{0}{1}{2}", CountryCode, ddd, phone);
		this.PhoneInputPopupSubmit(phoneNumber);
	}

	private void PhoneInputPopupSubmit(string phoneNumber)
	{
		_state.OnSubmit(this, phoneNumber);
	}

	public void PhoneInputPopupSuccess(KiwiSubscription subscription)
	{
		Debug.Log("[PartnerSubscriptionPopupFlow] PhoneInputPopupSuccess");

		// Analytics
		// In case of restore may arrive here
		if (subscription != null) {
			if (!IsRestore) {
				var sku = subscription.sku;
				AnalyticsManager.Instance.LogCarrierClickToSubscribe(sku, true, true, true);
			}
			AnalyticsManager.Instance.LogSubscribed(subscription);
		}
		// --

		// Calls the default functions after this is done.
		this.RemovePhoneInputPopupActions();
		// The carrier events are cleared before successEvent fires, so later CarrierIABManager
		// callbacks do not reach this flow.
		Extensions.Fire(successEvent);
	}
 
	public override void OnSubscribeSuccess()
	{
		if (PhoneInputPopup != null) {
			PhoneInputPopup.Close();
		}
		WindowsManager.Instance.ShowCarrierBillingSuccessPopup(Template, true, null);
	}

	public override void OnSubscribeError()
	{
		if (PhoneInputPopup != null) {
			PhoneInputPopup.OnError(LocationProvider.Instance.GetString("ErrorOcurred"));
		}
	}

	public void RemovePhoneInputPopupActions()
	{
		// Clears the phone-step carrier events, including both pin-code-timeout events.
		// RemovePinCodeInputPopupActions clears a different set that adds subscribePendingEvent.
		CarrierIABManager.restoreSucceededEvent = null;
		CarrierIABManager.restorePinCodeCaptureTimedOutEvent = null;
		CarrierIABManager.restoreFailedEvent = null;
		CarrierIABManager.purchaseSucceededEvent = null;
		CarrierIABManager.subscribePinCodeCaptureTimedOutEvent = null;
		CarrierIABManager.purchaseFailedEvent = null;
		CarrierIABManager.networkUnavailableEvent = null;
	}

	public void ClosePhoneInputPopup()
	{
		if (PhoneInputPopup != null) {
			PhoneInputPopup.Close();
		}
		// Closing the phone popup ends the flow through finishEvent, whatever the state.
		Extensions.Fire(finishEvent);
	}

	public void PinCodeInputSubmit(string pinCode)
	{
		_state.OnSubmit(this, pinCode);
	}

	public void PinCodeInputPopupSuccess(KiwiSubscription subscription)
	{
		Debug.Log("[PartnerSubscriptionPopupFlow] PinCodeInputPopupSuccess");

		this.RemovePinCodeInputPopupActions();
		// A null subscription still fires the event, with an empty SKU.
		Extensions.Fire(successPinCodeEvent, subscription == null ? string.Empty : subscription.sku);

		// Analytics
		if(subscription != null){
			if (!IsRestore) {
				var sku = subscription.sku;
				AnalyticsManager.Instance.LogCarrierClickToSubscribe(sku, true, true, true);
			}
			AnalyticsManager.Instance.LogSubscribed(subscription);
		}
		// --
	}

	public void PinCodeInputPopupFail(string error)
	{
		Debug.Log("[PartnerSubscriptionPopupFlow] PinCodeInputPopupFail");	
		this.RemovePinCodeInputPopupActions();
		Extensions.Fire(failPinCodeEvent, error);
	}

	public override void OnSubscribeByPinCodeSuccess()
	{
		this.PinInputPopup.Close();
		WindowsManager.Instance.ShowCarrierBillingSuccessPopup(Template, true, null);
	}

	public override void OnSubscribeByPinCodeError(string error)
	{
		// Numeric error codes become their own localized text; other strings get the generic
		// message with the error appended.
		CarrierBillingErrorMessageHandler handler = new CarrierBillingErrorMessageHandler(error);
		this.PinInputPopup.OnError(handler.GetMessage());
	}

	public void RemovePinCodeInputPopupActions()
	{
		CarrierIABManager.subscribePendingEvent = null;
		CarrierIABManager.restoreSucceededEvent = null;
		CarrierIABManager.restoreFailedEvent = null;
		CarrierIABManager.purchaseSucceededEvent = null;
		CarrierIABManager.purchaseFailedEvent = null;
		CarrierIABManager.networkUnavailableEvent = null;
	}

	public void ClosePinCodeInputPopup()
	{
		// Turns phone number retrieval back on; LatamCarrierBillingInputState checks this flag
		// before logging its click-to-subscribe event.
		SubscriptionManager.Instance.AllowPhoneNumberRetrieval = true;
		PinInputPopup.Close();
		Extensions.Fire(finishEvent);
	}

	public void ClosePinCodeNotReceivedPopup()
	{
		PinNotReceivedOrangePopup.Close();
	}

	public string GetSkuByCarrier(string carrierId)
	{
		for (int i = 0; i < SubscriptionData.Length; i++) {
			// Returns the first SKU whose carrier id matches, or null when none does.
			// LatamPhoneInputState treats that null as an unsupported carrier.
			if (string.Equals(SubscriptionData[i].CarrierId, carrierId)) {
				return SubscriptionData[i].Sku;
			}
		}
		return null;
	}

	public List<string> GetSupportedCarriers()
	{
		List<string> supportedCarriers = new List<string>();
		foreach (var data in SubscriptionData) {
			// Names come back in SubscriptionData order, which sets their order in the
			// wrong-carrier message.
			supportedCarriers.Add(data.CarrierName);
		}
		return supportedCarriers;
	}

	public void SetDetectedSku(string sku)
	{
		_detectedSku = sku;
	}
}

}
