/*
 * Validates and redeems promo codes. Codes in the built-in special table are marked used in
 * PlayerPrefs, and their JSON payload goes to the subscription manager; other codes with nine
 * characters after removing dashes go to gift card validation. Used state is stored per cleaned
 * code as a PlayerPrefs int. LogRedeemedSpecialPromocodes sends one analytics event per redeemed
 * special code and tracks which were sent in a comma-joined list.
 */
using UnityEngine;
using System.Collections.Generic;

public class PromocodeUtils
{
	private const string RedeemedPromocodesKey = "RedeemedPromocodesKey";
	private const string LoggedRedeemedPromocodesKey = "LoggedRedeemedPromocodesKey";

	// Custom promocodes registred with json payload
	private static Dictionary<string, string> _specialPromocodeJsons = new Dictionary<string, string>()
	{
		{"TRISTE001", "{\"trial_days\": 30}"},
		{"LXRPMQL3Q", "{\"trial_days\": 30}"}
	};

	public static void LogRedeemedSpecialPromocodes()
	{
		// With no saved list, Split yields one empty entry, which stays as an empty first item
		// when the list is saved again.
		List<string> loggedPrencodes = new List<string>(PlayerPrefs.GetString(LoggedRedeemedPromocodesKey, string.Empty).Split(','));

		foreach(KeyValuePair<string, string> pair in _specialPromocodeJsons)
		{
			string code = pair.Key;
			if(UsedCode(code) && !loggedPrencodes.Contains(code))
			{
				loggedPrencodes.Add(code);
				Dictionary<string, string> param = new Dictionary<string, string>{
					{"promocode", code}
				};
				AnalyticsManager.Instance.LogEvent("SpecialPromocode", param, 3, true);
			}
		}
		PlayerPrefs.SetString(LoggedRedeemedPromocodesKey, string.Join(",", loggedPrencodes.ToArray()));
	}

	public static bool IsValid(string code)
	{
		// A code already marked as used is invalid even if it matches.
		return (HasNineDigits(code) || IsSpecial(code)) && !UsedCode(code);
	}

	public static bool HasNineDigits(string code)
	{
		// Counts characters, not digits, and does not trim or uppercase, so "ABC-DEF-GHI" passes.
		return (!string.IsNullOrEmpty(code) && code.Replace("-", string.Empty).Length == 9);
	}

	public static bool IsSpecial(string code)
	{
		if(string.IsNullOrEmpty(code))
		{
			return false;
		}

		// Lookup uses the cleaned form, so dashes, surrounding spaces and case do not matter.
		return _specialPromocodeJsons.ContainsKey(Clean(code));
	}


	public static void RedeemCode(string code)
	{
		if(IsSpecial(code)) 
		{
			MarkUsedCode(code);
			string json = SpecialPromocodeJson(code);
			SubscriptionManager.Instance.PromocodeValidationCallback(json);
		}
		else if(HasNineDigits(code)) // Old gift card behaviour
		{
			KiwiManager.Instance.ValidateGiftcard(code);
		}
		else
		{
			Debug.Log("Promocode: wrong code.");
		}
	}

	private static string Clean(string code)
	{
		// Remove the traces, trim and convert string it to uppercase
		if(string.IsNullOrEmpty(code))
		{
			return string.Empty;
		}
		
		return code.Replace("-", string.Empty).Trim().ToUpper();
	}

	private static void MarkUsedCode(string code)
	{
		// The cleaned code itself is the PlayerPrefs key, so "ab-c" and "ABC" share one used flag.
		PlayerPrefs.SetInt(Clean(code), 1);
	}

	private static bool UsedCode(string code)
	{
		return PlayerPrefs.GetInt(Clean(code), 0) == 1;
	}

	private static string SpecialPromocodeJson(string code)
	{
		string json;
		if(_specialPromocodeJsons.TryGetValue(Clean(code), out json))
		{
			return json;
		}

		return string.Empty;
	}
}
