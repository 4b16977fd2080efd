/*
 * An asset of string key/value pairs in a serialized list, read and written through a string
 * indexer; FontPreloader looks up a language's characters here.
 */
using UnityEngine;
using System.Collections.Generic;

public class FontCharacters : ScriptableObject 
{
	[SerializeField]
	public List<FontData>	_allCharacters;	


	[System.Serializable]
	public class FontData
	{
		public string	_key;
		public string	_value;
		public string 	Key
		{
			get { return _key; }
			set { _key = value; }
		}

		public string	Value
		{
			get { return _value; }
			set { _value = value; }
		}
	}

	public List<FontData>	AllCharacters
	{
		get { return _allCharacters; }
		set { _allCharacters = value; }
	}

	public void	CreateFromDictionary(Dictionary<string, string> dictionary)
	{
		foreach (var item in dictionary)
		{
			this[item.Key] = item.Value;
		}
	}

	public string this[string key]  
    {  
        get  
        {  
			// Scans the list in order and returns the first match, or null when the key is absent.
			foreach (FontData font in _allCharacters)
			{
				if(font.Key == key)
					return font.Value;
			}
			return null;
		}        
		set  
        {  
            bool found = false;
			// An existing key gets its value overwritten and a new key is appended, so
			// CreateFromDictionary merges into the list instead of replacing it.
			foreach (FontData font in _allCharacters)
			{
				if(font.Key == key)
				{
					font.Value = value;
					found = true;
					break;
				}
			}
            if(found == false)
			{
				_allCharacters.Add(new FontData{Key = key, Value = value});
			}
        }  
    } 
}
