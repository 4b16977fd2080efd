/*
 * Drives a phone-number entry popup used both for restore and for a new subscription, chosen by
 * isRestore. SetupPopup resizes the input box to the expected area-code and number lengths, wires
 * the buttons and sets the texts. It shows a support link only for restore in the North LATAM or
 * South Cone regions when both link text and URL are present, and a footnote only for non-restore
 * in BR. Submit validates with the stored lengths, then hides the inputs and hands the pair to the
 * callback. StartCountdown hides the input group while a 45-second countdown runs, and OnError
 * stops it and shows everything again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarrierBillingRestorePhoneInputOrangePopup : CarrierBillingPhoneInputPopup
{
	public Clickable _closeButton;

	public UILabel _title;
	public UILabel _hint;

	public UILabel _ddd;
	public UILabel _phone;

	public UILabel _submitButtonLabel;
	public Clickable _submitButton;

	public UILabel _errorMessage;

	public UILabel _linkText;
	public Link _link;

	public GameObject _keyboard;
    public GameObject _waitingSprite;

    public UILabel _countdown;

	public UILabel _bottomText;

	public Transform _inputGroupAnchor;
	public PhoneInputResizer _resizer;

	Action<string, string> OnSubmit = null;

	List<string> _dddNineDigits = null;

	/// <summary>
	/// Expected lengths from SetupPopup, used by Submit for the length-based check when no
	/// area-code list is given.
	/// </summary>
	int _dddLength;
	int _phoneLength;

	public void SetupPopup(int dddLength, string ddd, int phoneLength, string phone, List<string> dddNineDigits, string linkText, string linkUrl, Action<string, string> submitCallback, Action closeCallback, bool isRestore, string footNote)
	{
		// Resize box for mask on restore
		_resizer.Resize(dddLength, phoneLength);

		// Callbacks
		_closeButton.AddMethodToCallOnClick(closeCallback);
		_submitButton.AddMethodToCallOnClick(Submit);

		OnSubmit = submitCallback;
		_dddNineDigits = dddNineDigits;

		// Title
		LocationProvider locationInstance = LocationProvider.Instance;

		if (isRestore)
        {
			_title.text = locationInstance.GetString("TypePhoneNumberRestore");
		}
		else
		{
			_title.text = locationInstance.GetString("TypePhoneNumber");
        }

		_hint.text = locationInstance.GetString("Phone").ToUpper();

		_submitButtonLabel.text = locationInstance.GetString("Submit").ToUpper();

		_errorMessage.gameObject.SetActive(false);
	    _waitingSprite.gameObject.SetActive(false);
        _countdown.gameObject.SetActive(false);

		if (!string.IsNullOrEmpty(ddd) || !string.IsNullOrEmpty(phone))
		{
			_hint.gameObject.SetActive(false);
		}

		_ddd.text = ddd;
		_phone.text = phone;

		_dddLength = dddLength;
		_phoneLength = phoneLength;

		// The country code is used only for the BR footnote test below, compared with string
		// Equals, so case matters.
		string countryCode = locationInstance.CurrentContentLocation.LocationCode;

		// Show Link if
		// From Support On LATAM
		bool showLink = isRestore && (locationInstance.IsNorthLatam() || locationInstance.IsSouthCone()) &&
			!string.IsNullOrEmpty(linkText) && !string.IsNullOrEmpty(linkUrl);

		// When shown, the label takes linkText and the Link component takes linkUrl. Otherwise the
		// whole link object is deactivated.
		if (!showLink)
		{
			_link.gameObject.SetActive(false);
		}
		else
		{
			_linkText.text = linkText;
			_link.Url = linkUrl;
		}

		// If is BR and it's not from restore
		bool showBottomText = !isRestore && countryCode.Equals("BR") && !string.IsNullOrEmpty(footNote);

		// The footnote appears only for a non-restore flow in BR with non-empty text. Every other
		// case hides the label.
		if (!showBottomText)
		{
			_bottomText.gameObject.SetActive(false);
		}
		else
		{
			_bottomText.text = footNote;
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

		_submitButton.GetComponent<Collider>().enabled = false;

		// Calls the overload in this class, which chooses list-based or length-based validation
		// and logs the result.
		bool isValidMsisdn = IsValidMsisdn(_dddLength, ddd, _phoneLength, phone, _dddNineDigits, _phone);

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
		// The input group and keyboard are hidden for the countdown. OnError shows them again.
		_inputGroupAnchor.gameObject.SetActive(false);
		_keyboard.SetActive(false);
        _waitingSprite.gameObject.SetActive(false);
        _countdown.gameObject.SetActive(true);

        _countdown.text = string.Format(LocationProvider.Instance.GetString("WaitingPopupPhoneInput"), "45");

        StartCoroutine(Countdown(45));
    }

    /// <summary>
    /// Waits about one second per step, counting from maxSeconds down to 0 inclusive.
    /// StopAllCoroutines in OnError can end it early.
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

	public override void OnError(string errorMessage)
	{
		StopAllCoroutines();

		_submitButton.GetComponent<Collider>().enabled = true;
		_errorMessage.text = errorMessage;

		_errorMessage.gameObject.SetActive(true);
		_closeButton.gameObject.SetActive(true);

		_waitingSprite.gameObject.SetActive(false);
        _countdown.gameObject.SetActive(false);
        _keyboard.SetActive(true);
		_inputGroupAnchor.gameObject.SetActive(true);
	}

	/// <summary>
	/// Uses the inherited list-based check, which also gets the phone label, when dddNineDigits has
	/// entries. A null or empty list falls back to the length rules below. LogValidation runs here
	/// once for either path.
	/// </summary>
	bool IsValidMsisdn(int dddLength, string ddd, int phoneLength, string phone, List<string> dddNineDigits, MonoBehaviour phoneInput)
	{
		bool isValidMsisdn = false;

		// If there is validation for locations that have specific ddd sizes
		if (dddNineDigits != null && dddNineDigits.Count > 0)
		{
			isValidMsisdn = IsValidMsisdn(ddd, phone, dddNineDigits, phoneInput);
		}
		// Generic validation
		else
		{
			// Ready if the ddd size is exact
			bool dddReady = ddd.Length == dddLength;

			// Or
			// Fill a big sized ddd
			// Using a small size ddd
			dddReady = dddReady || (ddd.Length == 0 && ((ddd.Length + phone.Length) <= phoneLength));

			// Ready if the size is complete for the phone
			bool phoneReady = phone.Length >= phoneLength;

			// With dddLength 2 and phoneLength 9, area code "11" plus 9 digits passes. An empty
			// area code with 9 digits also passes, since 0+9 <= 9 and 9 >= 9, but an empty one
			// with 10 digits fails. Area code "1" fails whatever the number.
			isValidMsisdn = dddReady && phoneReady;
		}

		LogValidation(isValidMsisdn);

		return isValidMsisdn;
	}

	/// <summary>
	/// Polls the escape handling each frame, passing a null action.
	/// </summary>
	void Update()
    {
        UpdateEscapeButton(null);
	}
}
