/*
 * ScriptableObject asset holding a serialized array of entries, each pairing a language string
 * with a TextAsset. Both are set through Unity serialization and exposed read-only.
 */
using System;
using UnityEngine;

public class LocalizationCollection : ScriptableObject 
{
	[Serializable]
	public class LanguageEntry
	{
		[SerializeField]
		private string _language;
		
		[SerializeField]
		private TextAsset _asset;
		
		public string Language
		{
			get { return _language; }
		}
		
		public TextAsset Asset
		{
			get { return _asset; }
		}
	}
	
	[SerializeField]
	private LanguageEntry[] _data;
	
	public LanguageEntry[] Data
	{
		get { return _data; }
	}
}
