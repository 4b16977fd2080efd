/*
 * Settings row that keeps its localized title current through language-change notifications and
 * opens the data-use text popup when touched. It passes no callbacks and DataUseLocation.None.
 */
using UnityEngine;

public class ListItemDataUsage : SettingsItem, ILanguageChangeListener {
	
	public UILabel _title;
	public SettingsScreenListButton _button;
	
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
		_title.text = LocationProvider.Instance.GetString("SettingsMenuItemDataPolicy");
	}
	
	public void TouchNotificationHandler() {
		WindowsManager.Instance.ShowDataUseTextPopup(null, null, DataUseHelper.DataUseLocation.None);
	}
}
