/*
 * Offers two follow-ups when a PIN did not arrive: resend the PIN or correct the phone number.
 * SetupPopup stores the area code, the number and both callbacks, and wires the three buttons.
 * Each action button forwards the same stored pair to its own callback.
 */
using System;
using System.Collections;

public class CarrierBillingPinNotReceivedOrangePopup : AbstractPopup
{
	public Clickable _closeButton;
	public Clickable _resendPinCode;
	public Clickable _correctPhone;

	public UILabel _message;

	public UILabel _resendPinCodeLabel;
    public UILabel _correctPhoneLabel;

	/// <summary>
	/// Held only to be handed back to whichever callback the user picks.
	/// </summary>
	string _ddd;
	string _phone;

	Action<string, string> OnResendPinCode = null;
	Action<string, string> OnCorrectPhone = null;

	public void SetupPopup(string ddd, string phone, Action<string, string> resendPinCodeCallback, Action<string, string> correctPhoneCallback, Action closeCallback, bool hideBanners)
    {
		_ddd = ddd;
		_phone = phone;

		OnResendPinCode = resendPinCodeCallback;
		OnCorrectPhone = correctPhoneCallback;

        _closeButton.AddMethodToCallOnClick(closeCallback);
		_resendPinCode.AddMethodToCallOnClick(ResendPinCode);
		_correctPhone.AddMethodToCallOnClick(CorrectPhone);

		_message.text = LocationProvider.Instance.GetString("PinNotReceivedMessage");

        _resendPinCodeLabel.text = LocationProvider.Instance.GetString("ResendPinCode").ToUpper();
        _correctPhoneLabel.text = LocationProvider.Instance.GetString("CorrectPhoneNumber").ToUpper();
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
	/// Invokes the field directly, so SetupPopup must have received a non-null resend callback.
	/// </summary>
	void ResendPinCode()
	{
		OnResendPinCode(_ddd, _phone);
	}

	void CorrectPhone()
	{
		OnCorrectPhone(_ddd, _phone);
	}
}
