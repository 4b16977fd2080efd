/*
 * Settings list entry that opens the create-account popup. It localizes its title and follows
 * language changes. On touch it logs the hit, fires the settings back button, then shows the
 * popup.
 */
using UnityEngine;

public class ListItemCreateAccount : SettingsItem, ILanguageChangeListener
{
	private const string name = "CreateAccountItem";

	public UILabel _title;

	public SettingsScreenListButton _button;

	public SettingsScreenBackButton _settingsBackButton;

	void ILanguageChangeListener.LanguageChanged()
	{
		SetLocalizedTexts();
	}
	
	/// <summary>
	/// If LocationProvider doesn't exist yet, both localization and listener registration are
	/// skipped, and the title keeps its authored text.
	/// </summary>
	private void Awake()
	{
		if (LocationProvider.Instance != null)
		{
			SetLocalizedTexts();
			LocationProvider.Instance.RegisterLanguageChangeListener(this);
		}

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
		_title.text = LocationProvider.Instance.GetString("CreateAccountTitleKey");
	}

	public void TouchNotificationHandler()
	{
		LogFeatureHit(name, FeatureBase.ContextState.Settings);
		_settingsBackButton.TouchNotification();
		WindowsManager.Instance.ShowCreateAccountBluePopup();
	}

	/// <summary>
	/// A missing ScenarioManager counts as unified login enabled. The item is shown only if login
	/// isn't disabled and HasKiwiAccount returns false.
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
