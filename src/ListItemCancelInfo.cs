/*
 * Settings row that sets its localized title once in Awake, with no language-change updates, and
 * opens the cancel info popup when its list button is touched.
 */
using UnityEngine;

public class ListItemCancelInfo: MonoBehaviour {

	public UILabel _title;
	public SettingsScreenListButton _button;

	void Awake() {
		if (LocationProvider.Instance != null) {
			_title.text = LocationProvider.Instance.GetString("FortumoSettingsMenuItemCancelInfo");
		}

		_button = this._button.GetComponent<SettingsScreenListButton>();
		_button.TouchNotification = TouchNotificationHandler;
	}

	public void TouchNotificationHandler() {
		WindowsManager.Instance.ShowFortumoFrCancelInfoPopup();
	}
}
