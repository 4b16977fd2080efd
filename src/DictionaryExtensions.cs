using System.Collections.Generic;

public static class DictionaryExtensions
{
	/// <summary>
	/// Same as DictionaryUtils.GetString: empty for a missing key, null for a value that is not a
	/// string.
	/// </summary>
	public static string GetString(this Dictionary<string, object> data, string key)
	{
		return DictionaryUtils.GetString(data, key);
	}
}
