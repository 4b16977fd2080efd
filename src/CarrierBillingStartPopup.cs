/*
 * Popup that offers a choice between subscribing and restoring a subscription. SetupPopup must run
 * before either button is used: it stores both callbacks, registers the click handlers and fills
 * the title and button labels from localized strings. Each button closes the popup first and then
 * calls its callback with an empty string and false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarrierBillingStartPopup : AbstractPopup
{
    public UIPanel _panel;
	public Clickable _subscribeButton;
	public Clickable _restoreSubscriptionButton;

	public UILabel _title;
	public UILabel _subscribeButtonLabel;
	public UILabel _restoreSubscriptionButtonLabel;

    private Action<string, bool> OnSubscribe;
    private Action<string, bool> OnRestoreSubscription;

    public void SetupPopup(Action<string, bool> subscribeCallback, Action<string, bool> restoreSubscriptionCallback)
    {
        this.OnSubscribe = subscribeCallback;
        this.OnRestoreSubscription = restoreSubscriptionCallback;

        this._subscribeButton.AddMethodToCallOnClick(Subscribe);
		this._restoreSubscriptionButton.AddMethodToCallOnClick(RestoreSubscription);

		this._title.text = LocationProvider.Instance.GetString("Subscription");
		this._subscribeButtonLabel.text = LocationProvider.Instance.GetString("Subscribe");
		this._restoreSubscriptionButtonLabel.text = LocationProvider.Instance.GetString("RestoreSubscription");
    }

	/// <summary>
	/// Init and Exit only wait one frame, so opening and closing have no animation.
	/// </summary>
	public override IEnumerator Init()
	{
		yield return null;
	}

	public override IEnumerator Exit()
	{
		yield return null;
	}

	public void RestoreSubscription()
	{
        this.Close();
        this.OnRestoreSubscription(String.Empty, false);
    }

	public void Subscribe()
	{
        this.Close();
        this.OnSubscribe(String.Empty, false);
	}
}
