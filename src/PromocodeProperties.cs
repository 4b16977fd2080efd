/*
 * Holds a promo code's day counts and sponsor, read from a JSON object by key.
 */
using System.Collections.Generic;

public class PromocodeProperties
{
	public int free_days;

	public int subscription_free_days;

	public string sponsor;

	public PromocodeProperties()
	{
		this.free_days = 0;
		this.subscription_free_days = 0;
	}

	public static PromocodeProperties FromJson(string json)
	{
		// Input that is not a JSON object becomes null through the as cast. FromDictionary then
		// returns defaults: zero days and a null sponsor.
		Dictionary<string, object> dictionairedData = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
		return PromocodeProperties.FromDictionary(dictionairedData);
	}

	public static PromocodeProperties FromDictionary(Dictionary<string, object> dictionairedData)
	{
		PromocodeProperties promocodeProperties = new PromocodeProperties();
		if (dictionairedData != null)
		{
			// The numbers arrive as long and are cast to int.
			promocodeProperties.free_days = (int)DictionaryUtils.GetLong(dictionairedData, "free_days");
			promocodeProperties.subscription_free_days = (int)DictionaryUtils.GetLong(dictionairedData, "subscription_free_days");
			promocodeProperties.sponsor = DictionaryUtils.GetString(dictionairedData, "sponsor");
		}
		return promocodeProperties;
	}
}
