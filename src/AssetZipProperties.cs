/*
 * Carries the version number and checksum that describe one downloadable zip, and converts them to
 * and from a JSON object with the keys "version" and "crc". Input that does not parse to an object
 * gives an instance with both values left at zero.
 */
using System.Collections.Generic;

public class AssetZipProperties
{
	public int version;
	public long crc;

	public AssetZipProperties()
	{
		version = 0;
		crc = 0;
	}

	public string ToJson()
	{
		var dictionariedData = new Dictionary<string, System.Object>();
		dictionariedData["version"] = version;
		dictionariedData["crc"] = crc;

		return MiniJSON.Json.Serialize(dictionariedData);
	}

	public static AssetZipProperties FromJson(string json)
	{
		var dictionariedData = MiniJSON.Json.Deserialize(json) as Dictionary<string, System.Object>;
		return FromDictionary(dictionariedData);
	}

	public static AssetZipProperties FromDictionary(Dictionary<string, System.Object> dictionariedData)
	{
		var assetZipProperties = new AssetZipProperties();

		if (dictionariedData != null)
		{
			assetZipProperties.version = (int)DictionaryUtils.GetLong(dictionariedData, "version");
			assetZipProperties.crc = DictionaryUtils.GetLong(dictionariedData, "crc");
		}

		return assetZipProperties;
	}
}
