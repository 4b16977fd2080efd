/*
 * One row in the language list. It shows the language name, and when touched it logs analytics,
 * switches LocationProvider's language and runs the close action given in Setup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LanguageButton : MonoBehaviour
{
	public UILabel _titleLabel;
	public SettingsScreenListButton _button;

	private Language _language;
	
	private Action ClosePopup;
	
	public void Setup(Language language, Action closePopup)
	{
		_language = language;
		
		string languageName = Language.LocalizedLanguage(language);
		// The Arabic name goes through FixArabicString only when the UI is not already in Arabic.
		if(language == Language.Arabic && LocationProvider.Instance.CurrentLanguage != Language.Arabic.ToString())
		{
			languageName = LocationProvider.Instance.FixArabicString(languageName);
		}
		
		_titleLabel.text = languageName;
		
		// Button
		_button = _button.GetComponent<SettingsScreenListButton>();
		_button.TouchNotification = TouchNotificationHandler;
		
		ClosePopup += closePopup;
	}
	
	/// <summary>
	/// Touch Notification Handler
	/// </summary>
	public void TouchNotificationHandler()
	{
		// The analytics event records both the chosen language and the current content location
		// code.
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("NewLanguage", Language.GetLanguage(_language));
		data.Add("CurrentLocation", LocationProvider.Instance.CurrentContentLocation.LocationCode);
		AnalyticsManager.Instance.LogEvent("ChangeLanguage", data, 3, true);
		
		LocationProvider.Instance.ChangeLanguage(_language.ToString());
		ClosePopup.Fire();
	}
}
