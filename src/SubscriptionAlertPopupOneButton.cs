/*
 * Shows a pending carrier-billing notice whose close and OK buttons both just close it. The texts
 * depend on the flow template.
 */
using System.Collections;
using static Syvelix.BravaVo.SubscriptionAction;
using UnityEngine;

public class SubscriptionAlertPopupOneButton : AbstractPopup
{
	public Clickable _closeButton;

	public Clickable _okButton;

	public SubscriptionPopupFlowTemplate _flowTemplate;

	public UILabel _title;

	public UILabel _message;

	public UILabel _okButtonLabel;

	public void SetupPopup()
	{
		_closeButton.AddMethodToCallOnClick(Close);
		_okButton.AddMethodToCallOnClick(Close);

		// The Orange template sets only the message and the button label and leaves the title
		// unchanged; every other template also sets the title.
		if (_flowTemplate == SubscriptionPopupFlowTemplate.Orange)
		{
			_message.text = LocationProvider.Instance.GetString("CarrierBillingPendingSubscriptionMessageOrange");
            _okButtonLabel.text = LocationProvider.Instance.GetString("CarrierBillingPendingSubscriptionButtonLabelOrange");
		}
		else
		{
			_title.text = LocationProvider.Instance.GetString("CarrierBillingPendingSubscriptionTitle");
			_message.text = LocationProvider.Instance.GetString("CarrierBillingPendingSubscriptionMessage");
            _okButtonLabel.text = LocationProvider.Instance.GetString("CarrierBillingPendingSubscriptionButtonLabel");
		}
	}

	public override IEnumerator Init()
	{
		yield return null;
	}

	public override IEnumerator Exit()
	{
		yield return null;
	}
}
