/*
 * Settings row that logs a feature hit and opens the promo code screen through WindowsManager;
 * unlike several sibling rows, the tap leaves settings open. The title is localized at Awake and
 * again on each language change.
 */
using UnityEngine;

public class ListItemPromocodeScreen : SettingsItem, ILanguageChangeListener
{	
	private const string name = "PromocodeItem";
	public UILabel _title;
	public SettingsScreenListButton _button;
	public SettingsScreenBackButton _settingsBackButton;

	#region Language handling
	void ILanguageChangeListener.LanguageChanged ()
	{
		SetLocalizedTexts();
	}
	#endregion
	
	#region Unity methods
	
	private void Awake ()
	{
		if (LocationProvider.Instance != null)
		{
			SetLocalizedTexts();
			LocationProvider.Instance.RegisterLanguageChangeListener(this);
		}
		// The tap handler is wired even when LocationProvider is missing and the title stays
		// unlocalized.
		_button = _button.GetComponent<SettingsScreenListButton>();
		_button.TouchNotification = TouchNotificationHandler;
	}

	private void OnDestroy ()
	{
		if (LocationProvider.Instance != null)
			LocationProvider.Instance.UnregisterLanguageChangeListener(this);
	}
	#endregion
	
	#region Private methods
	
	private void SetLocalizedTexts ()
	{
		_title.text	= LocationProvider.Instance.GetString("PromocodeMenuTitle");
	}
	#endregion
	
	#region Public methods
	
	public void TouchNotificationHandler ()
	{
		LogFeatureHit(name, FeatureBase.ContextState.Settings);
		WindowsManager.Instance.ShowPromocodeScreen();
	}
		
	/// <summary>
	/// Closes the settings screen through the back button's TouchNotification.
	/// </summary>
	private void CloseSettings()
	{		
		_settingsBackButton.TouchNotification();
	}		
	#endregion	
}
