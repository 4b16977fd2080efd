/*
 * ScriptableObject holding a list of languages and entries whose value lists run parallel to it.
 * AddLanguages must come first: it sets the language list and starts a fresh, empty entry list.
 * AddEntry accepts content only when its count equals the language count; otherwise it logs an
 * error and drops the entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalizationData : ScriptableObject
{
	public List<string> _supportedLanguages;
	public List<LocalizationEntry> _data;

	public List<string> SupportedLanguages
	{
		get
		{
			return _supportedLanguages;
		}
		
		set
		{
			_supportedLanguages = value;
		}
	}

	public List<LocalizationEntry> Data
	{
		get
		{
			return _data;
		}
		
		set
		{
			_data = value;
		}
	}

	public void AddLanguages(List<string> languages)
	{
		_supportedLanguages = languages;
		_data = new List<LocalizationEntry>();
	}
	
	public void AddEntry(string key, List<string> content)
	{
		if (content.Count == _supportedLanguages.Count)
		{
			var localizationEntry = new LocalizationEntry();
			localizationEntry.Key = key;
			localizationEntry.Value = content;
			
			_data.Add(localizationEntry);
		}
		else
		{
			Debug.LogError("Trying to add wrong entry.");
		}
	}
}
