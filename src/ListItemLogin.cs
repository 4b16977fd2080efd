/*
 * Settings list entry that opens the sign-in popup. It keeps its title localized across language
 * changes. A touch logs the feature hit and triggers the settings back button before showing the
 * popup.
 */
using UnityEngine;

public class ListItemLogin : SettingsItem, ILanguageChangeListener
{
	private const string name = "LoginItem";

	public UILabel _title;

	public SettingsScreenListButton _button;

	public SettingsScreenBackButton _settingsBackButton;
	
	void ILanguageChangeListener.LanguageChanged()
	{
		SetLocalizedTexts();
	}
	
	private void Awake()
	{
		if (LocationProvider.Instance != null)
		{
			SetLocalizedTexts();
			LocationProvider.Instance.RegisterLanguageChangeListener(this);
		}

		// _button is replaced by the SettingsScreenListButton on its own object, which then
		// receives this item's handler.
		_button = _button.GetComponent<SettingsScreenListButton>();
		_button.TouchNotification = TouchNotificationHandler;
	}
	
	private void OnDestroy()
	{
		if (LocationProvider.Instance != null)
		{
			LocationProvider.Instance.UnregisterLanguageChangeListener(this);
		}
	}
	
	private void SetLocalizedTexts()
	{
		_title.text = LocationProvider.Instance.GetString("SignInTitleKey");
	}

	public void TouchNotificationHandler()
	{
		LogFeatureHit(name, FeatureBase.ContextState.Settings);
		_settingsBackButton.TouchNotification();
		WindowsManager.Instance.ShowSignInBluePopup();
	}

	/// <summary>
	/// Visible only when unified login isn't disabled and HasKiwiAccount returns false; a missing
	/// ScenarioManager means not disabled.
	/// </summary>
	public override bool ShouldAppear()
	{
		bool isUnifiedLoginDisabled = false;
		if (ScenarioManager.Instance != null)
		{
			isUnifiedLoginDisabled = ScenarioManager.Instance.IsUnifiedLoginDisabled();
		}
		
		return !isUnifiedLoginDisabled && !LoginManager.Instance.HasKiwiAccount();
	}
}
