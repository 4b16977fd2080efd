using UnityEngine;

public class ListItemInfoService: MonoBehaviour {

	public UILabel _title;
	public SettingsScreenListButton _button;

	void Awake() {
		if (LocationProvider.Instance != null) {
			_title.text = LocationProvider.Instance.GetString("FortumoSettingsMenuItemInfoService");
		}

		// Re-resolves the component and attaches the click handler when the item wakes.
		_button = this._button.GetComponent<SettingsScreenListButton>();
		_button.TouchNotification = TouchNotificationHandler;
	}

	public void TouchNotificationHandler() {
		WindowsManager.Instance.ShowFortumoFRInfoServicePopup();
	}
}
