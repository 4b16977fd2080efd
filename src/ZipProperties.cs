/*
 * Holds the parsed zip properties, which is the single learn-to-draw entry with its path. An
 * instance is valid only when that entry exists and its path is non-empty.
 */
using System.Collections.Generic;

public class ZipProperties
{
	public ZipInformation learntodrawresources;

	public ZipProperties()
	{
		learntodrawresources = new ZipInformation(string.Empty);
	}

	public static ZipProperties FromJson(string json)
	{
		var dictionariedData = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
		return FromDictionary(dictionariedData);
	}

	public static ZipProperties FromDictionary(Dictionary<string, System.Object> dictionariedData)
	{
		var zipProperties = new ZipProperties();

		if (dictionariedData != null)
		{
			// The key is read with the indexer, so JSON that is an object but lacks
			// "learntodrawresources" throws KeyNotFoundException. A value that is not an object
			// becomes an entry with an empty path.
			zipProperties.learntodrawresources = ZipInformation.FromDictinary(dictionariedData["learntodrawresources"] as Dictionary<string, object>);
		}

		return zipProperties;
	}

	public void ShallowCopy(ZipProperties properties)
	{
		// Shares the other instance's entry object rather than copying it.
		learntodrawresources = properties.learntodrawresources;
	}

	public bool IsValid()
	{
		var isValid = true;

		if (learntodrawresources == null)
		{
			isValid = false;
		}
		else
		{
			isValid = !string.IsNullOrEmpty(learntodrawresources.path);
		}
		return isValid;
	}

	public class ZipInformation
	{
		public string path;

		public ZipInformation(string path)
		{
			this.path = path;
		}

		public static ZipInformation FromDictinary(Dictionary<string, System.Object> dictionariedData)
		{
			var zipInformation = new ZipInformation(string.Empty);

			if (dictionariedData != null)
			{
				zipInformation.path = DictionaryUtils.GetString(dictionariedData, "path");
			}

			return zipInformation;
		}
	}
}
