/*
 * Success popup shown after a carrier subscription or restore. SetupPopup chooses localized title,
 * body and button keys from the serialized flow template and registers both buttons. Either button
 * runs the stored close callback and then closes the popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using static Syvelix.BravaVo.SubscriptionAction;

public class CarrierBillingSuccessPopup : AbstractPopup
{
	public Clickable _submitButton;
	public Clickable _closeButton;

	public SubscriptionPopupFlowTemplate _flowTemplate;
    public UIPanel _panel;

	public UILabel _title;
	public UILabel _message;
	public UILabel _submitButtonLabel;

	private Action _closeCallback;

	public void SetupPopup(bool isRestore, Action closeCallback = null)
	{
        // Only the Orange template tells a restore apart from a new subscription; the other branch
        // shows the same subscription body text for both.
        if(_flowTemplate == SubscriptionPopupFlowTemplate.Orange)
        {
            _title.text = LocationProvider.Instance.GetString("CarrierSubscriptionSuccessTitleOrange");
            if (isRestore)
            {
                _message.text = LocationProvider.Instance.GetString("CarrierRestoreSuccessBodyOrange");
            }
            else
            {
                _message.text = LocationProvider.Instance.GetString("CarrierSubscriptionSuccessBodyOrange");
            }
            _submitButtonLabel.text = LocationProvider.Instance.GetString("CarrierSubscriptionSuccessButtonOrange");
        }
        else
        {
            _title.text = LocationProvider.Instance.GetString("CarrierSubscriptionSuccessTitle");
            _message.text = LocationProvider.Instance.GetString("CarrierSubscriptionSuccessBody");
            _submitButtonLabel.text = LocationProvider.Instance.GetString("CarrierSubscriptionSuccessButton");
        }
        // closeCallback defaults to null, so a caller may skip it.
        _closeCallback = closeCallback;

		this._submitButton.AddMethodToCallOnClick(CloseSuccessPopup);
		this._closeButton.AddMethodToCallOnClick(CloseSuccessPopup);
	}

	public override IEnumerator Init()
	{
		yield return null;
	}

	public override IEnumerator Exit()
	{
		yield return null;
	}

	/// <summary>
	/// The callback runs before Close, while the popup is still open.
	/// </summary>
	private void CloseSuccessPopup()
	{
		_closeCallback.Fire();
		this.Close();
	}
}
