/*
 * Drives a phone-number entry popup for carrier billing. SetupPopup wires the close and submit
 * buttons, fills the localized texts and prefills the area code and number, and can submit
 * straight away. Submit checks the pair with the inherited IsValidMsisdn. A valid pair hides the
 * inputs, shows the waiting sprite and goes to the stored callback, while an invalid one turns the
 * button back on and shows an error. A caller can then start a 45-second countdown, and OnError
 * stops it and restores the input controls. The submit collider stays off from a valid submit
 * until OnError, so the button cannot fire again while waiting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarrierBillingPhoneInputOrangePopup : CarrierBillingPhoneInputPopup
{
	public Clickable _closeButton;

	public UILabel _freeDaysLabel;

	public UILabel _title;
	public UILabel _hint;

	public UILabel _ddd;
	public UILabel _phone;

	public UILabel _submitButtonLabel;
	public Clickable _submitButton;

	public UILabel _errorMessage;

	public UILabel _bottomText;

    public GameObject _keyboard;
    public GameObject _waitingSprite;

    public UILabel _countdown;

    Action<string, string> OnSubmit = null;

    /// <summary>
    /// The area-code list kept from SetupPopup so that Submit can hand it to the inherited
    /// validation later.
    /// </summary>
    List<string> _dddNineDigits = null;

	public void SetupPopup(string ddd, string phone, List<string> dddNineDigits, bool submitImmediately, Action<string, string> submitCallback, Action closeCallback)
    {
        _closeButton.AddMethodToCallOnClick(closeCallback);
		_submitButton.AddMethodToCallOnClick(Submit);

        OnSubmit = submitCallback;
        _dddNineDigits = dddNineDigits;

		_freeDaysLabel.text = LocationProvider.Instance.GetString("CarrierBillingFreeDaysOrange");

		_title.text = LocationProvider.Instance.GetString("TypePhoneNumber");
		_hint.text = LocationProvider.Instance.GetString("Phone").ToUpper();

		_submitButtonLabel.text = LocationProvider.Instance.GetString("Submit").ToUpper();

		_bottomText.text = LocationProvider.Instance.GetString("BravaVoCarrierSubscriptionFootNote");

		_errorMessage.gameObject.SetActive(false);
	    _waitingSprite.gameObject.SetActive(false);
        _countdown.gameObject.SetActive(false);

		// The placeholder hint is hidden as soon as either field is prefilled. It stays visible
		// only when both are null or empty.
		if (!string.IsNullOrEmpty(ddd) || !string.IsNullOrEmpty(phone))
		{
			_hint.gameObject.SetActive(false);
		}

		_ddd.text = ddd;
		_phone.text = phone;

        // This runs after the labels are filled, so it validates the prefilled values. OnSubmit is
        // already assigned at this point.
        if (submitImmediately)
        {
            Submit();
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
		string ddd = _ddd.text;
		string phone = _phone.text;

		// Clicks are turned off before validating. Only OnInvalidPhone or OnError turn them back
		// on.
		_submitButton.GetComponent<Collider>().enabled = false;

		bool isValidMsisdn = IsValidMsisdn(ddd, phone, _dddNineDigits, _phone);

		LogValidation(isValidMsisdn);

		if (isValidMsisdn)
		{
			phone = _phone.text;

			// Hide Error Message
			_errorMessage.gameObject.SetActive(false);
			_closeButton.gameObject.SetActive(false);
            _keyboard.SetActive(false);
            _waitingSprite.gameObject.SetActive(true);

			// Callback
			OnSubmit(ddd, phone);
		}
		else
		{
			OnInvalidPhone();
		}
	}
    public override void StartCountdown()
    {
        _waitingSprite.gameObject.SetActive(false);
        _countdown.gameObject.SetActive(true);

        _countdown.text = string.Format(LocationProvider.Instance.GetString("WaitingPopupPhoneInput"), "45");

        // The countdown starts from 45, the same number the first text above shows.
        StartCoroutine(Countdown(45));
    }

    /// <summary>
    /// Each outer pass sums Time.deltaTime over frames until about one second has passed, then
    /// shows the current value and decrements it. With 45 the label is rewritten to 45, 44, … 0,
    /// which is 46 updates taking about 46 seconds. It ends on its own or through StopAllCoroutines
    /// in OnError.
    /// </summary>
    IEnumerator Countdown(int maxSeconds)
    {
        int seconds = maxSeconds;

        while (seconds >= 0)
        {
            float currentTime = 0;

            while (currentTime < 1)
            {
                currentTime = currentTime + Time.deltaTime;

                yield return null;
            }

            _countdown.text = string.Format(LocationProvider.Instance.GetString("WaitingPopupPhoneInput"), seconds.ToString());

            seconds--;
        }
    }

	public override string GetDDD()
	{
		return _ddd.text;
	}

	public override string GetPhone()
	{
		return _phone.text;
	}

	public override void SetPhone(string phone)
    {
        _phone.text = phone;
    }

	public override void BlockPhoneInput()
	{
		// Nothing to do
	}

	protected override void OnInvalidPhone()
	{
		_submitButton.GetComponent<Collider>().enabled = true;
		_errorMessage.text = LocationProvider.Instance.GetString("TelephoneMinLength");
		_errorMessage.gameObject.SetActive(true);
	}

	/// <summary>
	/// Returns the popup to its pre-submit state: stops any countdown, turns submit back on, shows
	/// the message and brings back the close button and keyboard.
	/// </summary>
	public override void OnError(string errorMessage)
	{
        StopAllCoroutines();

		_submitButton.GetComponent<Collider>().enabled = true;
		_errorMessage.text = errorMessage;
        _waitingSprite.gameObject.SetActive(false);
        _countdown.gameObject.SetActive(false);
        _errorMessage.gameObject.SetActive(true);
        _closeButton.gameObject.SetActive(true);
        _keyboard.SetActive(true);
	}
}
