/*
 * Serializable pairing of a key with a list of strings. The list starts empty rather than null
 * until Value is reassigned.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LocalizationEntry
{
	public string _key;
	public List<string> _value;
	
	public LocalizationEntry()
	{
		Value = new List<string>();
	}
	
	public string Key
	{
		get
		{
			return _key;
		}
		
		set
		{
			_key = value;
		}
	}
	
	public List<string> Value
	{
		get
		{
			return _value;
		}
		
		set
		{
			_value = value;
		}
	}
}
