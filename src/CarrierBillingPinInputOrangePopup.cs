/*
 * Drives the PIN entry step of carrier billing. SetupPopup stores the area code and number, wires
 * the close, submit and not-received buttons and fills the localized texts. It can also hide the
 * band, the footnote and the free-days label. Submit accepts only a four-character PIN, then hides
 * the inputs, shows the waiting sprite and calls the submit callback, and OnError restores the
 * controls. The not-received button hands the stored area code and number back so the caller can
 * carry on with them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarrierBillingPinInputOrangePopup : CarrierBillingPinInputPopup
{
	public Clickable _closeButton;
	public Clickable _submitButton;
	public Clickable _pinCodeNotReceivedButton;

	public UILabel _freeDaysLabel;

	public UILabel _title;
	public UILabel _hint;

	public UILabel _pinCode;

	public UILabel _submitButtonLabel;
	public UILabel _pinCodeNotReceivedLabel;

	public UILabel _errorMessage;

	public UILabel _bottomText;

	public GameObject _keyboard;
	public GameObject _waitingSprite;

	public GameObject _band;

	/// <summary>
	/// Kept only to pass back through PinCodeNotReceived. This popup never edits them.
	/// </summary>
	string _ddd;
	string _phone;

	Action<string> OnSubmit = null;
	Action<string, string> OnPinCodeNotReceived = null;

	public void SetupPopup(string ddd, string phone, string carrierId, Action<string> submitCallback, Action<string, string> pinCodeNotReceivedCallback, Action closeCallback, bool hideBanners)
	{
		_ddd = ddd;
		_phone = phone;

		OnSubmit = submitCallback;
		OnPinCodeNotReceived = pinCodeNotReceivedCallback;


		_closeButton.AddMethodToCallOnClick(closeCallback);
		_submitButton.AddMethodToCallOnClick(Submit);
		_pinCodeNotReceivedButton.AddMethodToCallOnClick(PinCodeNotReceived);


		_freeDaysLabel.text = LocationProvider.Instance.GetString("CarrierBillingFreeDaysOrange");

		_title.text = LocationProvider.Instance.GetString("TypePinCode");
		_hint.text = LocationProvider.Instance.GetString("PinKey");

		_submitButtonLabel.text = LocationProvider.Instance.GetString("Submit").ToUpper();
		_pinCodeNotReceivedLabel.text = LocationProvider.Instance.GetString("DidNotReceivedPinCode");

		string footNote = LocationProvider.Instance.GetString("BravaVoCarrierSubscriptionFootNote");

		// An empty footnote becomes empty text with no formatting. Otherwise its placeholder is
		// filled with the value looked up from carrierId.
		if (string.IsNullOrEmpty(footNote))
		{
			_bottomText.text = string.Empty;
		}
		else
		{
			_bottomText.text = string.Format(footNote, CarrierIabHelper.GetLaFromCarrierId(carrierId));
		}

		_errorMessage.gameObject.SetActive(false);
		_waitingSprite.gameObject.SetActive(false);

		if (hideBanners)
		{
			_band.SetActive(false);
			_bottomText.gameObject.SetActive(false);
			_freeDaysLabel.gameObject.SetActive(false);

			_submitButtonLabel.text = LocationProvider.Instance.GetString("Submit").ToUpper();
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

	protected override void Submit()
	{
		// Turned off before the check. InvalidPinCode or OnError turn it back on, so after a valid
		// PIN the button stays inactive while waiting.
		_submitButton.GetComponent<Collider>().enabled = false;

		// Validate PinCode
		string pinCode = _pinCode.text;

		// Only the length is checked. Any four characters pass, and both shorter and longer input
		// go to InvalidPinCode.
		if (pinCode.Length != 4)
		{
			InvalidPinCode();
		}
		else
		{
			// Hide Error Message
			_closeButton.gameObject.SetActive(false);
			_errorMessage.gameObject.SetActive(false);
			_keyboard.SetActive(false);
			_waitingSprite.gameObject.SetActive(true);

			// Callback
			OnSubmit(pinCode);
		}
	}

	protected override void InvalidPinCode()
	{
		_errorMessage.text = LocationProvider.Instance.GetString("PinCodeMinLength");
		_submitButton.GetComponent<Collider>().enabled = true;
		_errorMessage.gameObject.SetActive(true);
	}

	/// <summary>
	/// Passes the values stored in SetupPopup, not anything typed here, to the not-received
	/// callback.
	/// </summary>
	void PinCodeNotReceived()
	{
		OnPinCodeNotReceived(_ddd, _phone);
	}

	public override void OnError(string errorMessage)
	{
		_errorMessage.text = errorMessage;
		_waitingSprite.gameObject.SetActive(false);

		_closeButton.gameObject.SetActive(true);
		_submitButton.GetComponent<Collider>().enabled = true;
		_errorMessage.gameObject.SetActive(true);
        _keyboard.SetActive(true);
	}
}
