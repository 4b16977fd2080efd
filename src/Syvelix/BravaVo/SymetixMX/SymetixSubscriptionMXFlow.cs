/*
 * Two-state flow for a carrier subscription by phone number and PIN. SymetixSubscriptionMXFlow
 * holds the popups, SKU, carrier id, country code and template that both states read, and
 * ChangeState runs the old state's OnExit before the new one's OnEnter. PhoneInputState sends the
 * country code plus phone to KiwiPurchaseManager. Success fires successEvent, an error fires
 * failEvent, and a PIN timeout moves to PinInputState. PinInputState submits the PIN, resends it
 * through CarrierIAB, or returns to phone input. Each state wires KiwiPurchaseManager's callbacks
 * before its request and clears them when a result arrives.
 */
namespace Syvelix.BravaVo.SymetixMX
{
	/// <summary>
	/// Base for the flow's states. OnEnter must be implemented, and OnExit does nothing unless
	/// overridden.
	/// </summary>
	public abstract class AMexicoSubscriptionState
	{
		public abstract void OnEnter(SymetixSubscriptionMXFlow manager);

		public virtual void OnExit(SymetixSubscriptionMXFlow manager)
		{

		}
	}

	public class PhoneInputState : AMexicoSubscriptionState
	{
		public override void OnEnter(SymetixSubscriptionMXFlow manager)
		{
			// The popup is stored on the manager so that OnExit and the flow's success and error
			// handlers can reach it. Its close action clears any pending KiwiPurchaseManager
			// callbacks before closing.
			manager.PhoneInputPopup = WindowsManager.Instance.CreateCarrierBillingPhoneInputPopup(
				string.Empty,
				string.Empty,
				null,
				false,
				(ddd, phone) => OnPhoneSubmit(manager, phone),
				() => { RemovePhoneInputPopupActions(); manager.PhoneInputPopup.Close(); },
				manager.FlowTemplate,
				manager.FootNote);
		}

		public override void OnExit(SymetixSubscriptionMXFlow manager)
		{
			manager.PhoneInputPopup.Close();
		}

		private void OnPhoneSubmit(SymetixSubscriptionMXFlow manager, string phone)
		{
			manager.PhoneInputPopup.StartCountdown();

			// The callbacks are set before the request. Each lambda captures the manager, and the
			// timeout lambda also captures the phone so PinInputState can show it.
			KiwiPurchaseManager.Instance.subscribePinCodeTimeOutEvent = () => PhoneInputPopupTimeOut(manager, phone);
			KiwiPurchaseManager.Instance.subscriptionCreatedEvent = () => PhoneInputPopupSuccess(manager);
			KiwiPurchaseManager.Instance.subscriptionRestoredEvent = () => PhoneInputPopupSuccess(manager);
			KiwiPurchaseManager.Instance.subscriptionErrorEvent = (string error) => PhoneInputPopupFail(manager, error);

			// The number is the country code directly followed by the local digits; for example,
			// code 52 and phone 5512345678 give 525512345678.
			string fullPhone = string.Format("{0}{1}", manager.CountryCode, phone);
			UnityEngine.Debug.Log("---### PHONE: " + fullPhone);

			KiwiPurchaseManager.Instance.SubscribeWithAuthentication(
				manager.Sku,
				manager.CarrierId,
				fullPhone,
				20);
		}

		private void PhoneInputPopupSuccess(SymetixSubscriptionMXFlow manager)
		{
			RemovePhoneInputPopupActions();

			manager.successEvent.Fire();
		}

		private void PhoneInputPopupTimeOut(SymetixSubscriptionMXFlow manager, string phone)
		{
			RemovePhoneInputPopupActions();

			// ChangeState closes this phone popup through OnExit before the PIN popup opens.
			manager.ChangeState(new PinInputState(phone));
		}

		private void PhoneInputPopupFail(SymetixSubscriptionMXFlow manager, string error)
		{
			RemovePhoneInputPopupActions();

			manager.failEvent.Fire(error);
		}

		private void RemovePhoneInputPopupActions()
		{
			KiwiPurchaseManager.Instance.subscribePinCodeTimeOutEvent = null;
			KiwiPurchaseManager.Instance.subscriptionCreatedEvent = null;
			KiwiPurchaseManager.Instance.subscriptionRestoredEvent = null;
			KiwiPurchaseManager.Instance.subscriptionErrorEvent = null;
		}
	}

	public class PinInputState : AMexicoSubscriptionState
	{
		private string _phone;

		public PinInputState(string phone)
		{
			_phone = phone;
		}

		/// <summary>
		/// The phone is shown without the country code. The resend and correct-phone callbacks get
		/// the phone back from the popup.
		/// </summary>
		public override void OnEnter(SymetixSubscriptionMXFlow manager)
		{
			manager.PinInputPopup = WindowsManager.Instance.CreateCarrierBillingPinInputPopup(
				string.Empty,
				_phone,
				manager.CarrierId,
				(pinCode) => OnSubmit(manager, pinCode),
				(ddd, phoneNumber) => OnPinNotReceived(manager, phoneNumber),
				(ddd, phone) => OnCorrectPhone(manager),
				(ddd, phone) => OnResend(manager, phone),
				() => OnClose(manager),
				false,
				manager.FlowTemplate);
		}

		public override void OnExit(SymetixSubscriptionMXFlow manager)
		{
			// The PIN popup reference may be unset, so it is checked before closing.
			if (manager.PinInputPopup != null) {
				manager.PinInputPopup.Close();
			}
		}

		private void OnSubmit(SymetixSubscriptionMXFlow manager, string pinCode)
		{
			// Only the created, restored and error callbacks are wired here; this state sets no
			// PIN timeout handler.
			KiwiPurchaseManager.Instance.subscriptionCreatedEvent = () => PinCodeInputPopupSuccess(manager);
			KiwiPurchaseManager.Instance.subscriptionRestoredEvent = () => PinCodeInputPopupSuccess(manager);
			KiwiPurchaseManager.Instance.subscriptionErrorEvent = (string error) => PinCodeInputPopupFail(manager, error);

			KiwiPurchaseManager.Instance.SubscribeWithPincode(pinCode);
		}

		private void OnPinNotReceived(SymetixSubscriptionMXFlow manager, string phone)
		{
			// The not-received popup is stored on the manager so the resend and correct-phone
			// handlers, and this state's close handler, can close it.
			manager.PinNotReceivedOrangePopup = WindowsManager.Instance.CreateCarrierBillingPinNotReceivedPopup(
				string.Empty,
				phone,
				(resultDdd, resultPhone) => OnResend(manager, resultPhone),
				(resultDdd, resultPhone) => OnCorrectPhone(manager),
				() => ClosePinCodeNotReceivedPopup(manager),
				false);
		}

		private void OnCorrectPhone(SymetixSubscriptionMXFlow manager)
		{
			AnalyticsManager.Instance.LogEvent("CF2_PIN_PHONE_CORRECT_PHONE", 1);

			if (manager.PinNotReceivedOrangePopup != null) {
				manager.PinNotReceivedOrangePopup.Close();
			}

			// Returns to a fresh phone state; ChangeState first closes the PIN popup through
			// OnExit.
			manager.ChangeState(new PhoneInputState());
		}

		private void OnResend(SymetixSubscriptionMXFlow manager, string phone)
		{
			AnalyticsManager.Instance.LogEvent("CF2_PIN_WAITING_RESEND_PINCODE", 1);

			if (manager.PinNotReceivedOrangePopup != null) {
				manager.PinNotReceivedOrangePopup.Close();
			}

			// Resend prefixes the country code the same way as the phone submit before asking
			// CarrierIAB for a new PIN.
			string fullPhone = string.Format("{0}{1}", manager.CountryCode, phone);
			UnityEngine.Debug.Log("---### Resend: " + fullPhone);

			CarrierIAB.SendPincode(fullPhone, manager.Sku);
		}

		private void OnClose(SymetixSubscriptionMXFlow manager)
		{
			AnalyticsManager.Instance.LogEvent("CF2_PIN_EXIT", 1);

			manager.PinInputPopup.Close();
			manager.finishEvent.Fire();
		}

		private void PinCodeInputPopupSuccess(SymetixSubscriptionMXFlow manager)
		{
			RemovePinCodeInputPopupActions();

			// Success and failure here fire the PIN-specific events, not the successEvent and
			// failEvent used by the phone step.
			manager.successPinCodeEvent.Fire(string.Empty);
		}

		private void PinCodeInputPopupFail(SymetixSubscriptionMXFlow manager, string error)
		{
			RemovePinCodeInputPopupActions();

			manager.failPinCodeEvent.Fire(error);
		}

		public void ValidPinCode(KiwiSubscription subscription)
		{
			AnalyticsManager.Instance.LogEvent("CF2_PIN_VALID_PIN", 1);
		}

		public void InvalidPinCode()
		{
			AnalyticsManager.Instance.LogEvent("CF2_PIN_INVALID_PIN", 1);
		}

		private void RemovePinCodeInputPopupActions()
		{
			KiwiPurchaseManager.Instance.subscriptionCreatedEvent = null;
			KiwiPurchaseManager.Instance.subscriptionRestoredEvent = null;
			KiwiPurchaseManager.Instance.subscriptionErrorEvent = null;
		}

		private void ClosePinCodeNotReceivedPopup(SymetixSubscriptionMXFlow manager)
		{
			AnalyticsManager.Instance.LogEvent("CF2_PIN_NOT_RECEIVED_EXIT", 1);

			manager.PinNotReceivedOrangePopup.Close();
		}
	}
}

namespace Syvelix.BravaVo
{
	public class SymetixSubscriptionMXFlow : RestoreByPinCodeFlow
	{
		private SymetixMX.AMexicoSubscriptionState _state;

		public SymetixSubscriptionMXFlow(ShowSymetixMXSubscriptionPopupAction action, SubscriptionItem item)
		{
			Sku = item.Sku;
			// CarrierId is formatted as a string so it can go straight into the request and the
			// PIN popup.
			CarrierId = string.Format("{0}", item.CarrierId);
			FlowTemplate = action.FlowTemplate;
			CountryCode = action.CountryCode;
			FootNote = action.Item.FootNote;
		}

		public CarrierBillingPhoneInputPopup PhoneInputPopup { get; set; }

		public CarrierBillingPinInputPopup PinInputPopup { get; set; }

		public CarrierBillingPinNotReceivedOrangePopup PinNotReceivedOrangePopup { get; set; }

		public string Sku { get; private set; }

		public int CountryCode { get; private set; }

		public string CarrierId { get; private set; }

		public string FootNote { get; private set; }

		public SubscriptionAction.SubscriptionPopupFlowTemplate FlowTemplate { get; private set; }

		public void ChangeState(SymetixMX.AMexicoSubscriptionState newState)
		{
			// A null state is ignored and the current state stays active.
			if (newState != null) {
				_state.OnExit(this);
				_state = newState;
				_state.OnEnter(this);
			}
		}

		public override void Start()
		{
			// Start always begins at phone input and sets the first state, which ChangeState later
			// exits.
			_state = new SymetixMX.PhoneInputState();
			_state.OnEnter(this);
		}

		public override void OnSubscribeSuccess()
		{
			if (PhoneInputPopup != null) {
				PhoneInputPopup.Close();
			}

			WindowsManager.Instance.ShowCarrierBillingSuccessPopup(FlowTemplate, false, null);
		}

		public override void OnSubscribeError()
		{
			OnSubscribeError(null);
		}

		public void OnSubscribeError(string errorMessage)
		{
			// A null or empty message falls back to the localized generic error text.
			if (string.IsNullOrEmpty(errorMessage)) {
				errorMessage = LocationProvider.Instance.GetString("ErrorOcurred");
			}

			if (PhoneInputPopup != null) {
				PhoneInputPopup.OnError(errorMessage);
			}
		}

		public override void OnSubscribeByPinCodeSuccess()
		{
			PinInputPopup.Close();

			WindowsManager.Instance.ShowCarrierBillingSuccessPopup(FlowTemplate, false, null);
		}

		public override void OnSubscribeByPinCodeError(string error)
		{
			string defaultMessage = LocationProvider.Instance.GetString("CarrierSubscriptionFailed");
			// The passed error is not shown; the popup always gets the localized carrier failure
			// message.
			PinInputPopup.OnError(defaultMessage);
		}

		public void OnSubscribeByPinCodeNoCreditError()
		{
			PinInputPopup.OnError(LocationProvider.Instance.GetString("CarrierBillingSymetixFlowNoCreditErrorKey"));
		}
	}
}
