/*
 * Holds a promo code's trial and subscription day counts and its sponsor, parsed from a JSON
 * object by key.
 */
using System.Collections.Generic;

public class PromocodePropertiesv2
{
	public int trial_days;

	public int subscription_days;

	public string sponsor;

	public PromocodePropertiesv2()
	{
		this.trial_days = 0;
		this.subscription_days = 0;
	}

	/// <summary>
	/// True when either count is positive, e.g. 0 trial days and 30 subscription days; all-default
	/// or negative values are invalid.
	/// </summary>
	public bool IsValid()
	{
		return this.trial_days > 0 || this.subscription_days > 0;
	}

	public static PromocodePropertiesv2 FromJson(string json)
	{
		// JSON that is not an object yields null, which FromDictionary turns into an instance that
		// fails IsValid.
		Dictionary<string, object> dictionairedData = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
		return PromocodePropertiesv2.FromDictionary(dictionairedData);
	}

	public static PromocodePropertiesv2 FromDictionary(Dictionary<string, object> dictionairedData)
	{
		PromocodePropertiesv2 promocodePropertiesv = new PromocodePropertiesv2();
		if (dictionairedData != null)
		{
			promocodePropertiesv.trial_days = (int)DictionaryUtils.GetLong(dictionairedData, "trial_days");
			promocodePropertiesv.subscription_days = (int)DictionaryUtils.GetLong(dictionairedData, "subscription_days");
			promocodePropertiesv.sponsor = DictionaryUtils.GetString(dictionairedData, "sponsor");
		}
		return promocodePropertiesv;
	}
}
