using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// A phone number as the carrier plugin reports it, e.g. {"ddd":"11","number":"912345678"}.
/// </summary>
public class PhoneData
{
	public string ddd;
	public string number;

	/// <summary>
	/// Null when the text is not a JSON object; a missing field is read as empty.
	/// </summary>
	public static PhoneData FromJson(string json)
	{
		if (string.IsNullOrEmpty(json))
			return null;

		Dictionary<string, object> data;
		try
		{
			data = Json.Deserialize(json) as Dictionary<string, object>;
		}
		catch (System.Exception)
		{
			return null;
		}
		if (data == null)
			return null;

		PhoneData phoneData = new PhoneData();
		phoneData.ddd = DictionaryUtils.GetString(data, "ddd") ?? string.Empty;
		phoneData.number = DictionaryUtils.GetString(data, "number") ?? string.Empty;
		return phoneData;
	}
}
