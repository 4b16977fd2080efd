/*
 * Row that logs a feature hit and opens the legal text popup through WindowsManager; its title is
 * localized at Awake and on each language change, and the listener is removed on destroy.
 */
using UnityEngine;

public class ListItemTermsAndConditions : SettingsItem, ILanguageChangeListener
{
	public UILabel _title;
	public SettingsScreenListButton _button;
	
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
		_title.text	= LocationProvider.Instance.GetString("SettingsMenuItemTermsAndConditions");
	}
	#endregion
	
	#region Public methods
	
	public void TouchNotificationHandler ()
	{
		// This class declares no name constant, so the feature hit uses the inherited name member.
		LogFeatureHit(name, FeatureBase.ContextState.Settings);
		WindowsManager.Instance.ShowLegalTextInformationPopup();		
	}
	#endregion	
}
