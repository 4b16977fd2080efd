/*
 * Holds a bundle's version and two CRC values and converts them to and from JSON with MiniJSON.
 * Invalid JSON, or JSON that is not an object, leaves the dictionary null, so the result keeps
 * every field at zero.
 */
using System.Collections.Generic;
using MiniJSON;

public class AssetBundleProperties
{
	public int version;
	public long fileCrc;
	public uint bundleCrc;
	
	public AssetBundleProperties ()
	{
		this.version = 0;
		this.fileCrc = 0;
		this.bundleCrc = 0;
	}
	
	public string ToJson()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		
		data["version"] = this.version;
		data["fileCrc"] = this.fileCrc;
		data["bundleCrc"] = this.bundleCrc;
		
		return Json.Serialize(data);
	}
	
	public static AssetBundleProperties FromJson(string json)
	{
		Dictionary<string, object> dictionariedData = Json.Deserialize(json) as Dictionary<string, object>;
		return AssetBundleProperties.FromDictionary(dictionariedData);
	}
	
	public static AssetBundleProperties FromDictionary(Dictionary<string, object> dictionariedData)
	{
		AssetBundleProperties assetBundleProperty = new AssetBundleProperties();
		
		if (dictionariedData != null)
		{
			// Numbers come back as long and are narrowed by cast; for example a bundleCrc of
			// 4294967295 fits a uint and is kept unchanged.
			assetBundleProperty.version = (int) DictionaryUtils.GetLong(dictionariedData, "version");
			assetBundleProperty.fileCrc = DictionaryUtils.GetLong(dictionariedData, "fileCrc");
			assetBundleProperty.bundleCrc = (uint) DictionaryUtils.GetLong(dictionariedData, "bundleCrc");
		}
		
		return assetBundleProperty;
	}
}
