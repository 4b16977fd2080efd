/*
 * Serializable per-location settings: location code, language, group, a flag for the global
 * content tree and an embedded scenario TextAsset. The fields are public, so they can also be
 * written directly, while the properties only read them.
 */
using UnityEngine;

[System.Serializable]
public class LocationData
{
	public string _locationCode;
	public string _locationLanguage;
	public string _locationGroup;
	public bool _useGlobalContentTree;
	public TextAsset _embeddedScenario;

	public string LocationCode
	{
		get
		{
			return _locationCode;
		}
	}

	public string LocationLanguage
	{
		get
		{
			return _locationLanguage;
		}
	}

	public string LocationGroup
	{
		get
		{
			return _locationGroup;
		}
	}

	public bool UseGlobalContentTree
	{
		get
		{
			return _useGlobalContentTree;
		}
	}

	public TextAsset EmbeddedScenario
	{
		get
		{
			return _embeddedScenario;
		}
	}
}
