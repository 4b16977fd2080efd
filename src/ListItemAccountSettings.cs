/*
 * Settings row that opens the account settings popup. Awake sets the localized title and registers
 * for language changes when LocationProvider exists, then routes list-button touches to
 * TouchNotificationHandler. OnDestroy unregisters the listener.
 */
using UnityEngine;

public class ListItemAccountSettings : SettingsItem, ILanguageChangeListener {

	private const string name = "AccountSettingsItem";

	public UILabel _title;
	public SettingsScreenListButton _button;
	public SettingsScreenBackButton _settingsBackButton;

	void ILanguageChangeListener.LanguageChanged() {
		SetLocalizedTexts();
	}

	void Awake() {
		if (LocationProvider.Instance != null) {
			SetLocalizedTexts();
			LocationProvider.Instance.RegisterLanguageChangeListener(this);
		}
		
		_button = this._button.GetComponent<SettingsScreenListButton>();
		_button.TouchNotification = TouchNotificationHandler;
	}

	void OnDestroy() {
		if (LocationProvider.Instance != null) {
			LocationProvider.Instance.UnregisterLanguageChangeListener(this);
		}
	}
	
	private void SetLocalizedTexts() {
		_title.text = LocationProvider.Instance.GetString("AccountSettingsTitleKey");
	}
	
	public void TouchNotificationHandler() {
		LogFeatureHit(name, ContextState.Settings);
		// Runs the back button's stored action before the account popup is shown.
		_settingsBackButton.TouchNotification();
		WindowsManager.Instance.ShowAccountSettingsBluePopup(null, null);
	}

	public override bool ShouldAppear() {
		bool isDisabled = false;
		if (ScenarioManager.Instance != null) {
			isDisabled  = ScenarioManager.Instance.IsUnifiedLoginDisabled();
		}

		// If there is no ScenarioManager, unified login counts as enabled, so the row then depends
		// only on whether the user has an account.
		return !isDisabled && LoginManager.Instance.HasKiwiAccount();
	}

}
