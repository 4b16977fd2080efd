/*
 * Collects a carrier-billing PIN and passes it to the submit callback. There are also buttons to
 * resend the PIN or correct the phone number, and both send back the ddd and phone stored at
 * setup. Submit locks the form and shows the waiting sprite, and OnError unlocks it and shows the
 * message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarrierBillingPinInputBluePopup : CarrierBillingPinInputPopup
{
	public Clickable _submitButton;
	public Clickable _closeButton;
	public Clickable _resendPinButton;
	public Clickable _correctPhoneButton;
	public UIPanel _panel;
	public UIInput _input;
	public UILabel _title;
	public UILabel _bodyMessage;
	public UILabel _errorMessage;
	public UILabel _submitButtonLabel;
	public UILabel _resendButtonLabel;
	public UILabel _correctPhoneButtonLabel;
	public UILabel _bottomText;

	private string ddd;
	private string phone;

	public GameObject _waitingSprite;

	private Action<string> OnSubmit;
	private Action<string, string> OnResendPinCode;
	private Action<string, string> OnCorrectPhone;

	public void SetupPopup(string ddd, string phone, Action<string> submitCallback, Action<string,string> correctPhoneCallback, Action<string,string> resendPinCodeCallback, Action closeCallback, bool isRestore)
	{
		this.ddd = ddd;
		this.phone = phone;

		OnSubmit = submitCallback;
		OnCorrectPhone = correctPhoneCallback;
		OnResendPinCode = resendPinCodeCallback;

		_submitButton.AddMethodToCallOnClick(Submit);
		_closeButton.AddMethodToCallOnClick(closeCallback);
		_correctPhoneButton.AddMethodToCallOnClick(CorrectPhone);
		_resendPinButton.AddMethodToCallOnClick(ResendPinCode);

		_title.text = LocationProvider.Instance.GetString("TypePinCode");
		_bottomText.text = LocationProvider.Instance.GetString("DidNotReceivedPinCode");
		_correctPhoneButtonLabel.text = LocationProvider.Instance.GetString("CorrectPhoneNumber");
		_resendButtonLabel.text = LocationProvider.Instance.GetString("ResendPinCode");

		// isRestore changes only the submit label, showing "Submit" instead of "Subscribe".
		if (isRestore)
		{
			_submitButtonLabel.text = LocationProvider.Instance.GetString("Submit");
		}
		else
		{
			_submitButtonLabel.text = LocationProvider.Instance.GetString("Subscribe");
		}
		
		_bodyMessage.gameObject.SetActive(false);
		_errorMessage.gameObject.SetActive(false);
		_closeButton.gameObject.SetActive(true);
		_waitingSprite.gameObject.SetActive(false);

		// For location AR the keyboard becomes ASCII-capable and the limit becomes 8. Since the
		// limit is then no longer 4, Submit skips its length check.
		if (LocationProvider.Instance.CurrentContentLocation.LocationCode.Equals("AR"))
		{
			_input.keyboardType = UIInput.KeyboardType.ASCIICapable;
			_input.characterLimit = 8;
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
		// The submit collider is disabled first; the short-PIN path turns it back on in
		// InvalidPinCode.
		_submitButton.GetComponent<Collider>().enabled = false;
		string pinCode = _input.value;

		Debug.Log("pinCode entered, length: " + pinCode.Length);

		// Length is enforced only when the limit is 4. With limit 4, "123" is rejected; with the
		// AR limit of 8, a PIN of any length, including empty, is sent.
		if (pinCode.Length != 4 && _input.characterLimit == 4)
		{
			InvalidPinCode();
			return;
		}

		// The input and the other two buttons stay locked until OnError runs.
		_input.enabled = false;
		_correctPhoneButton.GetComponent<Collider>().enabled = false;
		_resendPinButton.GetComponent<Collider>().enabled = false;
		
		_errorMessage.gameObject.SetActive(false);
		_closeButton.gameObject.SetActive(false);
		_waitingSprite.gameObject.SetActive(true);
		
		AnalyticsManager.Instance.LogEvent("CF2_PIN_CHECK_AUTH_MANUAL_PIN_ENTERED", 1);
		OnSubmit(pinCode);
	}
	
	protected override void InvalidPinCode()
	{
		_errorMessage.text = LocationProvider.Instance.GetString("PinCodeMinLength");
		_submitButton.GetComponent<Collider>().enabled = true;
		_bodyMessage.gameObject.SetActive(false);
		_errorMessage.gameObject.SetActive(true);
	}
	
	private void CorrectPhone() 
	{
		// Uses the ddd and phone captured at setup, not anything typed into this popup.
		OnCorrectPhone(ddd, phone);
	}
	
	private void ResendPinCode() 
	{
		OnResendPinCode(ddd, phone);
	}

	/// <summary>
	/// Restores every control that Submit disabled, and shows the close button again.
	/// </summary>
	public override void OnError(string errorMessage)
	{
		_input.enabled = true;
		_submitButton.GetComponent<Collider>().enabled = true;
		_correctPhoneButton.GetComponent<Collider>().enabled = true;
		_resendPinButton.GetComponent<Collider>().enabled = true;
		_errorMessage.text = errorMessage;
		_bodyMessage.gameObject.SetActive(false);
		_errorMessage.gameObject.SetActive(true);
		
		_closeButton.gameObject.SetActive(true);
		_waitingSprite.gameObject.SetActive(false);
	}

	public override void ShowBodyMessage(string message)
	{
		_bodyMessage.text = message;
		_bodyMessage.gameObject.SetActive(true);
	}
}
