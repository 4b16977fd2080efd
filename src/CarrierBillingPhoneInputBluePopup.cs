/*
 * Collects a phone number for carrier billing, with an optional area-code field, and hands it to
 * the caller's submit callback. SetupPopup stores the callbacks, sizes the inputs from the current
 * carrier location and may submit at once. Submit locks the inputs and validates them through the
 * base class. It then either shows the waiting sprite and calls back, or reopens the inputs with
 * an error. StartCountdown replaces the form with a 45-second countdown, and OnError stops the
 * countdown and restores the form with the given message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarrierBillingPhoneInputBluePopup : CarrierBillingPhoneInputPopup
{
	public Clickable _submitButton;
	public Clickable _closeButton;
	public UIPanel _panel;

	public UIInput _dddInput;
	public UIInput _phoneInput;

	public UILabel _title;
	public UILabel _message;
	public UILabel _errorMessage;
	public UILabel _submitButtonLabel;
	public UILabel _bottomText;
	
	public UILabel _phone;
	
	public GameObject _waitingSprite;
	public UILabel _countdown;

	public GameObject _inputAnchor;
	public GameObject _dddAnchor;

	private Action OnCloseCallback;
	private Action<string, string> OnSubmit;
	private List<string> _dddNineDigits;

	/// <summary>
	/// ddd is written only when it is non-empty, while phone always overwrites the field. With
	/// submitImmediately, the prefilled values are validated straight away.
	/// </summary>
	public void SetupPopup(string ddd, string phone, List<string> dddNineDigits, bool submitImmediately, Action<string,string> submitCallback, Action closeCallback, string footNote)
	{
		OnSubmit = submitCallback;
		OnCloseCallback = closeCallback;
		_dddNineDigits = dddNineDigits;

		_submitButton.AddMethodToCallOnClick(Submit);
		// The close button calls the caller's callback directly rather than Close, so dismissal is
		// up to the caller.
		_closeButton.AddMethodToCallOnClick(closeCallback);

		_phone.text = LocationProvider.Instance.GetString("Phone");
		
		SetPopupTitle();
		
		_message.text = LocationProvider.Instance.GetString("CarrierSubscriptionBodyNote");
		_bottomText.text = footNote;
		_submitButtonLabel.text = LocationProvider.Instance.GetString("Submit");

		_message.gameObject.SetActive (true);
		_errorMessage.gameObject.SetActive (false);
		_closeButton.gameObject.SetActive (true);
		_waitingSprite.gameObject.SetActive (false);
		_countdown.gameObject.SetActive (false);

		LocationCarrierData carrierData = LocationProvider.Instance.CurrentCarrierBillingLocation;
		if (carrierData != null)
		{
			// A DddLength of 0 hides the area-code field. Any positive length becomes that field's
			// character limit.
			if (carrierData.DddLength > 0)
			{
				_dddAnchor.SetActive(true);
				_dddInput.characterLimit = carrierData.DddLength;
			}
			else
			{
				_dddAnchor.SetActive(false);
			}
			
			// Without carrier data, both character limits stay as set on the prefab.
			_phoneInput.characterLimit = carrierData.PhoneLength;
		}

		if (!string.IsNullOrEmpty(ddd) && _dddInput != null)
		{
			_dddInput.value = ddd;
		}

		_phoneInput.value = phone;

		if (submitImmediately)
		{
			Submit();
		}
	}
	
	/// <summary>
	/// Colombian numbers are typed without an area code, so only the phone field shows.
	/// </summary>
	public void SetupCOFlowInput()
	{
		_dddAnchor.SetActive(false);
	}

	/// <summary>
	/// For Chile the title includes the full phone length; for example, a PhoneLength of 9 is
	/// formatted into the TypePhoneNumberHint string. Other countries get the plain title.
	/// </summary>
	void SetPopupTitle()
	{
		// Hardcoded entire phone length for carriers
		if(LocationProvider.Instance.CurrentCarrierBillingLocation != null && LocationProvider.Instance.IsCountry("CL"))
		{
			int maxLength = LocationProvider.Instance.CurrentCarrierBillingLocation.PhoneLength;
			
			_title.text = string.Format(LocationProvider.Instance.GetString("TypePhoneNumberHint"), maxLength.ToString());
		}
		else
		{
			_title.text = LocationProvider.Instance.GetString("TypePhoneNumber");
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
	
	public void LateUpdate()
	{
		if(_closeButton.enabled)
		{
			// The back key goes to the caller's close callback, the same one used by the close
			// button.
			UpdateEscapeButton (OnCloseCallback);
		}
	}
	
	protected override void Submit()
	{
		string ddd = string.Empty;
		string msisdn = _phoneInput.value;

		if (_dddInput != null)
		{
			ddd = _dddInput.value;
			_dddInput.enabled = false;
		}

		// The inputs and the submit collider are disabled before validation so a second submit
		// cannot start. OnInvalidPhone or OnError turn them back on.
		_phoneInput.enabled = false;
		_submitButton.GetComponent<Collider>().enabled = false;
		Debug.Log ("msisdn: " + msisdn);
		bool isValidPhoneInput = IsValidMsisdn(ddd, msisdn, _dddNineDigits, _phoneInput);
		
		LogValidation(isValidPhoneInput);
		
		if (isValidPhoneInput)
		{
			// After a successful check, msisdn is read from the field again, so whatever the input
			// holds at this point is what gets submitted.
			msisdn = _phoneInput.value;

			_message.gameObject.SetActive(false);
			_errorMessage.gameObject.SetActive (false);
			_closeButton.gameObject.SetActive (false);
			_waitingSprite.gameObject.SetActive (true);

			Debug.Log("phone_digits: " + ddd + ", " + msisdn);
			OnSubmit (ddd, msisdn);
		}
		else
		{
			OnInvalidPhone ();
		}
	}

	/// <summary>
	/// Hides the whole input area and the close button, so nothing can change until OnError
	/// restores them.
	/// </summary>
	public override void StartCountdown()
	{
		_inputAnchor.SetActive(false);
		
		_closeButton.gameObject.SetActive(false);
		_title.text = LocationProvider.Instance.GetString("CarrierSubscriptionBodyNote");
		_bottomText.gameObject.SetActive(false);
		_message.gameObject.SetActive(false);
		_waitingSprite.gameObject.SetActive (false);
		_countdown.gameObject.SetActive (true);
		_countdown.text = string.Format(LocationProvider.Instance.GetString("WaitingPopupPhoneInput"), "45");
		StartCoroutine (Countdown (45));
	}

	/// <summary>
	/// Ticks once per second of frame time. With maxSeconds 45, the label already shows 45, and the
	/// first tick writes 45 again, then 44, down to 0. That is 46 writes, after which the loop ends
	/// without any callback.
	/// </summary>
	IEnumerator Countdown(int maxSeconds)
	{
		int seconds = maxSeconds;
		while (seconds >= 0) 
		{
			float currentTime = 0.0f;

			// Frame time is summed rather than using WaitForSeconds. Any overshoot past 1.0 is
			// dropped each second, so the countdown can run slightly long.
			while (currentTime < 1.0f) 
			{
				currentTime += Time.deltaTime;
				yield return null;
			}
			
			_countdown.text = string.Format(LocationProvider.Instance.GetString("WaitingPopupPhoneInput"), seconds.ToString());
			seconds--;
		}
	}

	/// <summary>
	/// Returns an empty string whatever the area-code field holds.
	/// </summary>
	public override string GetDDD()
	{
		return string.Empty;
	}

	public override string GetPhone()
	{
		return _phoneInput.value;
	}

	public override void SetPhone(string phone)
	{
		_phoneInput.value = phone;
	}

	public override void BlockPhoneInput()
	{
		_phoneInput.enabled = false;
		// The collider is disabled too, so taps cannot focus the field. A missing collider is
		// skipped.
		Collider phoneInputCollider = _phoneInput.GetComponent<Collider>();
		if(phoneInputCollider != null)
		{
			phoneInputCollider.enabled = false;
		}
	}

	protected override void OnInvalidPhone()
	{
		if (_dddInput != null)
		{
			_dddInput.enabled = true;
		}
		
		_phoneInput.enabled = true;
		_submitButton.GetComponent<Collider>().enabled = true;
		_errorMessage.text = LocationProvider.Instance.GetString("TelephoneMinLength");
		_message.gameObject.SetActive(false);
		_errorMessage.gameObject.SetActive(true);
	}
	
	public override void OnError(string errorMessage)
	{
		// Stops a running countdown before the form is brought back.
		StopAllCoroutines();

		if (_dddInput != null)
		{
			_dddInput.enabled = true;
		}

		_phoneInput.enabled = true;
		_submitButton.GetComponent<Collider>().enabled = true;
		_errorMessage.text = errorMessage;
		_message.gameObject.SetActive(false);
		_errorMessage.gameObject.SetActive(true);

		_closeButton.gameObject.SetActive(true);
		_waitingSprite.gameObject.SetActive(false);
		_countdown.gameObject.SetActive(false);
		_bottomText.gameObject.SetActive(true);
		
		_inputAnchor.SetActive(true);
		
		// Rebuilds the title, because StartCountdown overwrote it.
		SetPopupTitle();
	}
}
