using UnityEngine;

namespace TalviRix
{
	/// <summary>
	/// Settings of the TalviRix apps menu.
	/// </summary>
	public static class TalviRixSettings
	{
		/// <summary>
		/// Two-letter code of the menu's language.
		/// </summary>
		public static string language = "en";

		/// <summary>
		/// Where the menu's list of apps comes from; "{0}" is the language code. The default is the
		/// production host; a host of another setup assigns its own.
		/// </summary>
		public static string AppsListUrl = "https://assets.cdn.example/bravavo_unity/talvirix/apps_{0}.json";

		/// <summary>
		/// Where the downloaded list of apps for a language is kept.
		/// </summary>
		public static string AppsListPath(string languageCode)
		{
			return Application.persistentDataPath + "/TalviRix/apps_" + languageCode + ".json";
		}

		/// <summary>
		/// The two-letter code of a language named as Language.GetLanguage names it, e.g.
		/// "Portuguese" gives "pt"; an unknown name gives "en".
		/// </summary>
		public static string AbreviateLanguage(string languageName)
		{
			foreach (Language element in Language.Elements)
			{
				if (Language.GetLanguage(element) == languageName)
				{
					return element.ToString().Split('-')[0];
				}
			}
			return "en";
		}
	}
}
