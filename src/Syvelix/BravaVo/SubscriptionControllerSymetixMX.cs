/*
 * Runs one carrier subscription for a single SKU through two flows and reports the result. Each
 * flow's handlers are attached just before its Start. The success paths detach them and record a
 * carrier subscription for the stored SKU. The 3G path shows a loading popup while it runs and
 * hides it on either result. After a 3G failure the same popup flow used without 3G begins.
 */
using System;
using UnityEngine;
using Syvelix.BravaVo;

namespace Syvelix.BravaVo {

/// <summary>
/// Controller for Symetix MX. It tries the silent 3G carrier flow first and falls back to the popup
/// flow when that is not possible.
/// </summary>
public class SubscriptionControllerSymetixMX : SubscriptionController
{
    private SubscriptionCarrierFlowSMT3G _subscriptionCarrierFlow3G;
    private SymetixSubscriptionMXFlow _symetixSubscriptionMXFlow;

    /// <summary>
    /// Stays false when the item has no SKU, and then neither flow is created. Execute should
    /// therefore only run after IsValid returns true.
    /// </summary>
    private bool _isValid;
    private string _sku;
    private SubscriptionAction.SubscriptionPopupFlowTemplate _flowTemplate;
	public SubscriptionControllerSymetixMX(ShowSubscriptionPopupAction action)
    {
		// The cast throws InvalidCastException if the action is not a
		// ShowSymetixMXSubscriptionPopupAction.
		ShowSymetixMXSubscriptionPopupAction symetixAction = (ShowSymetixMXSubscriptionPopupAction) action;
		SubscriptionItem item = symetixAction.Item;

		if (!string.IsNullOrEmpty(item.Sku))
        {
			this._isValid = true;
            _subscriptionCarrierFlow3G = new SubscriptionCarrierFlowSMT3G();
			_symetixSubscriptionMXFlow = new SymetixSubscriptionMXFlow(symetixAction, item);
			this._flowTemplate = symetixAction.FlowTemplate;
			this._sku = item.Sku;
        }
    }

	public override bool IsValid()
    {
		return _isValid;
    }

    public override void Execute()
    {
        bool isconnected3G = PlatformUtils.IsConnectedVia3G();
        if (isconnected3G)
        {
            WindowsManager.Instance.ShowLoadingPopup();
            _subscriptionCarrierFlow3G.successEvent = Flow3GSuccess;
            _subscriptionCarrierFlow3G.failEvent = Flow3GFail;
            _subscriptionCarrierFlow3G.Start();
        }
        else
        {
			AddPopupActions();
			_symetixSubscriptionMXFlow.Start();
        }
    }

    private void Flow3GSuccess()
    {
        RemoveFlow3GActions();
        WindowsManager.Instance.HideLoadingPopup();
		SubscriptionManager.Instance.SetSubscribed(SubscriptionType.Carrier, _sku);
		WindowsManager.Instance.ShowCarrierBillingSuccessPopup(_flowTemplate, false, null);
    }

    private void Flow3GFail(string error)
    {
        RemoveFlow3GActions();
        WindowsManager.Instance.HideLoadingPopup();
		AddPopupActions();
		_symetixSubscriptionMXFlow.Start();
    }

    private void RemoveFlow3GActions()
    {
        _subscriptionCarrierFlow3G.successEvent = null;
        _subscriptionCarrierFlow3G.failEvent = null;
    }

    private void PopupSuccess()
    {
        RemovePopupActions();

		SubscriptionUtils.ResetOrigin();
		SubscriptionManager.Instance.SetSubscribed(SubscriptionType.Carrier, _sku);
		_symetixSubscriptionMXFlow.OnSubscribeSuccess();
    }

    private void PopupFail(string error)
    {
        // Failures leave the popup handlers attached; only a success path or finishEvent removes
        // them.
        SubscriptionUtils.ResetOrigin();
        
        // "NO_INTERNET" becomes the localized no-connection text; any other error is passed on
        // unchanged.
        if (string.Equals(error, "NO_INTERNET"))
        {
            string message = LocationProvider.Instance.GetString("InternetNotFoundKey");
			_symetixSubscriptionMXFlow.OnSubscribeError(message);
        }
        else
        {
			_symetixSubscriptionMXFlow.OnSubscribeError(error);
        }
    }

    private void PopupSuccessByPincode(string sku)
    {
        RemovePopupActions();
	
		SubscriptionUtils.ResetOrigin();
		// Records _sku from the item, not the sku argument reported by the pin flow.
		SubscriptionManager.Instance.SetSubscribed(SubscriptionType.Carrier, _sku);
		_symetixSubscriptionMXFlow.OnSubscribeByPinCodeSuccess();
    }

    private void PopupFailByPincode(string error)
    {
        // In Mexico, "BILLING_PLATFORM_ERROR" is sent to OnSubscribeByPinCodeNoCreditError;
        // everywhere else every error goes to the general pin error handler.
        if (error.Equals("BILLING_PLATFORM_ERROR") && LocationProvider.Instance.IsCountry("MX"))
        {
            _symetixSubscriptionMXFlow.OnSubscribeByPinCodeNoCreditError();
        }
        else
        {
            _symetixSubscriptionMXFlow.OnSubscribeByPinCodeError(error);
        }
    }
	
	private void AddPopupActions(){
		_symetixSubscriptionMXFlow.successEvent = PopupSuccess;
		_symetixSubscriptionMXFlow.failEvent = PopupFail;
		_symetixSubscriptionMXFlow.successPinCodeEvent = PopupSuccessByPincode;
		_symetixSubscriptionMXFlow.failPinCodeEvent = PopupFailByPincode;
		// finishEvent is wired to RemovePopupActions, so ending the popup flow detaches every
		// handler set here.
		_symetixSubscriptionMXFlow.finishEvent = RemovePopupActions;
	}
	
	private void RemovePopupActions(){
		
        _symetixSubscriptionMXFlow.successEvent = null;
        _symetixSubscriptionMXFlow.failEvent = null;
        _symetixSubscriptionMXFlow.successPinCodeEvent = null;
        _symetixSubscriptionMXFlow.failPinCodeEvent = null;
        _symetixSubscriptionMXFlow.finishEvent = null;
	}
}

}
