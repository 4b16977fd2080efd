/*
 * Checks phone numbers typed into carrier-billing popups and logs the result, while subclasses
 * supply the UI, submission and error handling. The protected IsValidMsisdn overload picks a rule
 * from the current LocationProvider country: "BR", "EC", or a generic carrier phone-length check.
 * The BR and EC rules also rewrite the phone widget they are given, so text read back afterwards
 * can differ from what was checked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class CarrierBillingPhoneInputPopup : AbstractPopup
{
    protected abstract void Submit();

    //ui
    public abstract void StartCountdown();
    public abstract string GetDDD();
    public abstract string GetPhone();
    public abstract void SetPhone(string phone);
    public abstract void BlockPhoneInput();

    protected abstract void OnInvalidPhone();
    public abstract void OnError(string errorMessage);

	/// <summary>
	/// Drops the first four characters and accepts the rest only when it is 8 or 9 long, so a
	/// 13-character string leaves 9 and passes. A string shorter than four characters makes
	/// Substring throw, which is caught and reported as invalid.
	/// </summary>
	public bool IsValidMsisdn(string phoneNumber)
	{
		bool msisdnValidity = true;

		try
		{
			string numberOnly = phoneNumber.Substring(4);

			msisdnValidity = numberOnly.Length == 8 || numberOnly.Length == 9;
		}
		catch (ArgumentOutOfRangeException e)
		{
			Debug.Log("[CarrierBillingPhoneInputPopup] - exception: " + e.Message);
			msisdnValidity = false;
		}

		return msisdnValidity;
	}

	/// <summary>
	/// Needs a two-character area code and an 8- or 9-digit phone. An 8-digit phone whose area code
	/// is in dddNineDigits is still accepted, but a "9" is prepended in the widget while the phone
	/// argument stays as it was. The exact-type checks skip subclasses of UIInput and UILabel.
	/// </summary>
	private bool IsValidMsisdnBR(string ddd, string phone, List<string> dddNineDigits, MonoBehaviour phoneInput)
	{
		bool isValidMsisdn = false;
		if (!string.IsNullOrEmpty(ddd) && !string.IsNullOrEmpty(phone) && ddd.Length == 2)
		{
			if (phone.Length == 8 || phone.Length == 9)
			{
				isValidMsisdn = true;

				// the numbers on DDD list must have 9 digits instead of 8
				// but some carriers returns numbers with 8 digits
				// then we need to add a 9 on the number
				bool needToFixNumberOnNineDigitsDDDs = dddNineDigits != null && (phone.Length == 8 && dddNineDigits.Contains(ddd));
				if (needToFixNumberOnNineDigitsDDDs)
				{
					if (phoneInput.GetType() == typeof(UIInput))
					{
						UIInput uiInput = (UIInput)phoneInput;
						uiInput.value = "9" + uiInput.value;
					}
					else if (phoneInput.GetType() == typeof(UILabel))
					{
						UILabel uiLabel = (UILabel)phoneInput;
						uiLabel.text = "9" + uiLabel.text;
					}
				}
			}
		}

		return isValidMsisdn;
	}

	/// <summary>
	/// Example: with PhoneLength 10, "0991234567" passes, and the widget then shows "991234567".
	/// </summary>
	private bool IsValidMsisdnEC(string ddd, string phone, List<string> dddNineDigits, MonoBehaviour phoneInput)
	{
        LocationCarrierData carrier = LocationProvider.Instance.CurrentCarrierBillingLocation;
		bool isValidMsisdn = !string.IsNullOrEmpty(phone) && phone.Length == carrier.PhoneLength && phone.Substring(0, 1).Equals("0");

		// If the phone could be found, remove the 0
		if (isValidMsisdn)
		{
			if (phoneInput.GetType() == typeof(UIInput))
			{
				UIInput uiInput = (UIInput)phoneInput;
				uiInput.value = uiInput.value.Remove(0, 1);
			}
			else if (phoneInput.GetType() == typeof(UILabel))
			{
				UILabel uiLabel = (UILabel)phoneInput;
				uiLabel.text = uiLabel.text.Remove(0, 1);
			}
		}

		return isValidMsisdn;
	}

	protected bool IsValidMsisdn(string ddd, string phone, List<string> dddNineDigits, MonoBehaviour phoneInput)
	{
		bool isValidMsisdn = false;

		LocationCarrierData carrier = LocationProvider.Instance.CurrentCarrierBillingLocation;
		// BR is tested before the carrier null check, so it runs even with no carrier location;
		// other countries are invalid without one.
		if (LocationProvider.Instance.IsCountry("BR"))
		{
			isValidMsisdn = IsValidMsisdnBR(ddd, phone, dddNineDigits, phoneInput);
		}
		else if (carrier != null)
		{
			if (LocationProvider.Instance.IsCountry("EC"))
			{
				isValidMsisdn = IsValidMsisdnEC(ddd, phone, dddNineDigits, phoneInput);
			}
			else
			{
				// Either the phone alone or area code plus phone must match, so PhoneLength 10
				// accepts "11" with "12345678".
				isValidMsisdn = !string.IsNullOrEmpty(phone) && (phone.Length == carrier.PhoneLength || ddd.Length + phone.Length == carrier.PhoneLength);
			}
		}

		return isValidMsisdn;
	}

    protected void LogValidation(bool isValidMsisdn)
    {
        Debug.Log("phone_digits: " + isValidMsisdn);

        // The analytics event is sent only for invalid numbers.
        if (!isValidMsisdn)
        {
            AnalyticsManager.Instance.LogEvent("CF2_PHONE_INVALID_MSISDN", 1);
        }

        Debug.Log("isValidMsisdn: " + isValidMsisdn);
    }
}
