/*
 * Confirms a gift-card subscription and shows how many days it has left; both buttons fire the
 * optional close callback and then close the popup.
 */
using UnityEngine;
using System;
using System.Collections;

public class GiftcardSuccessPopup : AbstractPopup
{
    public Clickable _submitButton;
    public Clickable _closeButton;
    public UIPanel _panel;
    public UILabel _title;
    public UILabel _message;
    public UILabel _submitButtonLabel;
    private Action _closeCallback;

    public void SetupPopup(Action closeCallback = null)
    {
        _title.text = LocationProvider.Instance.GetString("GiftcardSubscriptionSuccessTitle");
        var message = LocationProvider.Instance.GetString("GiftcardSubscriptionSuccessBody");
        var expiration = KiwiManager.Instance.GiftcardExpirationDate().Date;
        // Both sides are whole dates, so the difference counts calendar days: an expiry on the
        // 20th seen on the 15th gives 5. A past expiry gives a negative count, which is clamped to
        // 0 below.
        var diff = expiration - DateTime.Today;
        var daysRemaining = Math.Max(0, diff.Days);
        _message.text = string.Format(message, daysRemaining);
        _submitButtonLabel.text = LocationProvider.Instance.GetString("CarrierSubscriptionSuccessButton");
        
        _closeCallback = closeCallback;
        _submitButton.AddMethodToCallOnClick(CloseSuccessPopup);
        _closeButton.AddMethodToCallOnClick(CloseSuccessPopup);
    }

    public override IEnumerator Init()
    {
        yield return null;
    }

    public override IEnumerator Exit()
    {
        yield return null;
    }

    private void CloseSuccessPopup()
    {
        _closeCallback.Fire();
        Close();
    }
}
