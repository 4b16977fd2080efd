/*
 * Settings row that asks the user to confirm, then erases all stored videos. After erasing, it
 * rebuilds the character videos and refreshes badge listeners.
 */
using UnityEngine;

public class ListItemFreeSpace : SettingsItem, ILanguageChangeListener {

	private const string name = "FreeSpaceItem";
	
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
		_title.text = LocationProvider.Instance.GetString("SettingsMenuItemVideoControlls");
	}

	public void TouchNotificationHandler() {
		LogFeatureHit(name, ContextState.Settings);
		// The left "No" button has no action. Only the right "Yes" button runs RightButtonAction.
		WindowsManager.Instance.ShowAlertPopup("SettingsMenuItemVideoControlls", "AlertPopupEraseAllVideosMsg", "No", "Yes",
		                                       null, RightButtonAction);
	}

	private void RightButtonAction() {
		VideoManager.Instance.EraseAllVideos();
		RefreshVideosState();
		// The random TV button is disabled only when streaming is off and its singleton exists.
		if (!VideoManager.Instance.StreamVideos &&
		    RandomTvButton.Instance != null) {
			RandomTvButton.Instance.Disable();
		}
	}
	
	private void RefreshVideosState() {
		VideoManager.Instance.SetupCharactersVideos (
			() => Syvelix.BravaVo.BadgeManager.UpdateListeners());
	}
}
