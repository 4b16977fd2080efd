/*
 * Defines a closed set of languages as TypeSafeEnum instances, each built with an integer value
 * and a locale code such as "pt-br". The static constructor indexes every instance by its
 * ToString() text for FromString, while _array lists them in value order so FromInt can index it
 * directly. Both lookups fall back to English when nothing matches. LocalizedLanguage and
 * GetLanguage turn a language into its native or its English display name, or into an empty string
 * if it is unmatched.
 */
using System.Collections.Generic;

public sealed class Language : TypeSafeEnum
{
	public static readonly Language English = new Language(0, "en-us");
	public static readonly Language Spanish = new Language(1, "es-mx");
	public static readonly Language Portuguese = new Language(2, "pt-br");
	public static readonly Language French = new Language(3, "fr-fr");
	public static readonly Language German = new Language(4, "de-de");
	public static readonly Language Japanese = new Language(5, "ja-jp");
	public static readonly Language Chinese = new Language(6, "zh");
	public static readonly Language Russian = new Language(7, "ru");
	public static readonly Language ChineseTaiwan = new Language(8, "zh-tw");
	public static readonly Language Korean = new Language(9, "ko");
	public static readonly Language Italian = new Language(10, "it");
	public static readonly Language Dutch = new Language(11, "nl");
	public static readonly Language Malay = new Language(12, "ms");
	public static readonly Language Hindi = new Language(13, "hi");
	public static readonly Language Thai = new Language(14, "th");
	public static readonly Language Indonesian = new Language(15, "id");
	public static readonly Language Arabic = new Language(16, "ar");
	public static readonly Language Turkish= new Language(17, "tr");
	public static readonly Language Afrikaans = new Language(18, "af");
	
	/// <summary>
	/// Filled in the static constructor, which runs after every field initializer, so all languages
	/// exist by the time it is filled.
	/// </summary>
	private static Dictionary<string, Language> _dictionary;
	
	/// <summary>
	/// Must stay below the language fields: static initializers run in textual order, so if it were
	/// declared earlier it would hold nulls. Each position equals the value given to that
	/// language's constructor, from 0 to 18.
	/// </summary>
	private static readonly Language[] _array = new Language[] 
	{
		English,
		Spanish,
		Portuguese,	
		French,
		German,
		Japanese,
		Chinese,
		Russian,
		ChineseTaiwan,
		Korean,
		Italian,
		Dutch,
		Malay,
		Hindi,
		Thai,
		Indonesian,
		Arabic,
		Turkish,
		Afrikaans
	};

	/// <summary>
	/// Private, so the nineteen static fields above are the only instances.
	/// </summary>
	private Language(int value, string name) : base(value, name) 
	{
	}

	static Language()
	{
		_dictionary = new Dictionary < string, Language >();
		// Dictionary.Add throws on a duplicate key, so two languages with the same ToString() text
		// would make the type fail to initialize.
		_dictionary.Add(English.ToString(), English);
		_dictionary.Add(Spanish.ToString(), Spanish);
		_dictionary.Add(Portuguese.ToString(), Portuguese);
		_dictionary.Add(French.ToString(), French);
		_dictionary.Add(German.ToString(), German);
		_dictionary.Add(Japanese.ToString(), Japanese);
		_dictionary.Add(Chinese.ToString(), Chinese);
		_dictionary.Add(Russian.ToString(), Russian);
		_dictionary.Add(ChineseTaiwan.ToString(), ChineseTaiwan);
		_dictionary.Add(Korean.ToString(), Korean);
		_dictionary.Add(Italian.ToString(), Italian);
		_dictionary.Add(Dutch.ToString(), Dutch);
		_dictionary.Add(Malay.ToString(), Malay);
		_dictionary.Add(Hindi.ToString(), Hindi);
		_dictionary.Add(Thai.ToString(), Thai);
		_dictionary.Add(Indonesian.ToString(), Indonesian);
		_dictionary.Add(Arabic.ToString(), Arabic);
		_dictionary.Add(Turkish.ToString(), Turkish);
		_dictionary.Add(Afrikaans.ToString(), Afrikaans);
	}

	public static string LocalizedLanguage(Language languague)
	{
		// Matches by ToString() text rather than by reference; a null argument throws
		// NullReferenceException on the first comparison.
		if (languague.ToString() == English.ToString())
			return "English";
		if (languague.ToString() == Spanish.ToString())
			return "Español";
		if (languague.ToString() == Portuguese.ToString())
			return "Português";
		if (languague.ToString() == French.ToString())
			return "Français";
		if (languague.ToString() == German.ToString())
			return "Deutsche";
		if (languague.ToString() == Japanese.ToString())
			return "日本語";
		if (languague.ToString() == Chinese.ToString())
			return "中文";
		if (languague.ToString() == Russian.ToString())
			return "Руссо";
		if (languague.ToString() == ChineseTaiwan.ToString())
			return "台湾";
		if (languague.ToString() == Korean.ToString())
			return "한국어";
		if (languague.ToString() == Italian.ToString())
			return "Italiano";
		if (languague.ToString() == Dutch.ToString())
			return "Nederlandse";
		if (languague.ToString() == Malay.ToString())
			return "Malay";
		if (languague.ToString() == Hindi.ToString())
			return "हिंदी";
		if (languague.ToString() == Thai.ToString())
			return "ภาษาไทย";
		if (languague.ToString() == Indonesian.ToString())
			return "Indonesia";
		if (languague.ToString() == Arabic.ToString())
			return "العربية";
		if (languague.ToString() == Turkish.ToString())
			return "Türk";
		if (languague.ToString() == Afrikaans.ToString())
			return "Afrikaans";

		return string.Empty;
	}
	
	/// <summary>
	/// Uses the same matching as LocalizedLanguage but returns English names.
	/// </summary>
	public static string GetLanguage(Language languague)
	{
		if (languague.ToString() == English.ToString()) 
			return "English";
		if (languague.ToString() == Spanish.ToString())
			return "Spanish";
		if (languague.ToString() == Portuguese.ToString())
			return "Portuguese";
		if (languague.ToString() == French.ToString())
			return "French";
		if (languague.ToString() == German.ToString())
			return "German";
		if (languague.ToString() == Japanese.ToString())
			return "Japanese";
		if(languague.ToString() == Chinese.ToString())
			return "Chinese";
		if(languague.ToString() == Russian.ToString())
			return "Russian";
		if(languague.ToString() == ChineseTaiwan.ToString())
			return "ChineseTaiwan";
		if(languague.ToString() == Korean.ToString())
			return "Korean";
		if(languague.ToString() == Italian.ToString())
			return "Italian";
		if(languague.ToString() == Dutch.ToString())
			return "Dutch";
		if(languague.ToString() == Malay.ToString())
			return "Malay";
		if(languague.ToString() == Hindi.ToString())
			return "Hindi";
		if(languague.ToString() == Thai.ToString())
			return "Thai";
		if(languague.ToString() == Indonesian.ToString())
			return "Indoesian";
		if(languague.ToString() == Arabic.ToString())
			return "Arabic";
		if(languague.ToString() == Turkish.ToString())
			return "Turkish";
		if(languague.ToString() == Afrikaans.ToString())
			return "Afrikaans";
		
		return string.Empty;
	}

	public static Language[] Elements
	{
		get { return _array; }
	}
	
	public static Language FromString(string name)
	{
		// A null name makes ContainsKey throw ArgumentNullException; any other unknown name yields
		// English.
		if (_dictionary.ContainsKey(name))
		{
			return _dictionary[name];
		}
		
		//Default Language = English
		return English;
	}
	
	public static Language FromInt(int value)
	{
		// FromInt(3) returns French, and any value from 19 up returns English; a negative value
		// passes this test and then throws IndexOutOfRangeException, so callers must pass 0 or
		// more.
		if (_array.Length > value)
		{
			return _array[value];
		}
		
		//Default Language = English
		return English;
	}
}
