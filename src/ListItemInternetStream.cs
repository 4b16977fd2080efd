/*
 * Settings toggle for video streaming. The toggle shows the inverse of VideoManager.StreamVideos,
 * and VideoManager's change event keeps it in sync.
 */
using UnityEngine;

public class ListItemInternetStream : SettingsItem, ILanguageChangeListener {
	
	private const string name = "InternetStreamItem";
	
	public UILabel _title;
	public ToggleButton _toggleButton;
	
	void ILanguageChangeListener.LanguageChanged() {
		SetLocalizedTexts();
	}
	
	void Awake() {
		if (LocationProvider.Instance != null) {
			SetLocalizedTexts();
			LocationProvider.Instance.RegisterLanguageChangeListener(this);
		}

		// Subscribes first and then reads the current value, so the toggle starts correct and
		// follows later changes.
		VideoManager.Instance.OnStreamVideoChange += UpdateButtonStatus;
		UpdateButtonStatus();

		_toggleButton._touchNotification = ToggleStreamMode;
	}
	
	void OnDestroy() {
		if (LocationProvider.Instance != null) {
			LocationProvider.Instance.UnregisterLanguageChangeListener(this);
		}

		if (VideoManager.Instance != null) {
			// Checked for null because the VideoManager may already be gone when this row is
			// destroyed.
			VideoManager.Instance.OnStreamVideoChange -= UpdateButtonStatus;
		}
	}
	
	private void SetLocalizedTexts() {
		_title.text = LocationProvider.Instance.GetString("SettingsMenuItemInternetStream");
	}
	
	private void ToggleStreamMode() {
		LogFeatureHit(name, ContextState.Settings);
		if (AudioManager.Instance != null) {
			AudioManager.Instance.Play("Select", false);
		}
		// Passes the inverse of the toggle, matching UpdateButtonStatus: the toggle on means
		// streaming off.
		VideoManager.Instance.ChangeStreamMode(!_toggleButton.CurrentState);
	}
	
	private void UpdateButtonStatus() {
		_toggleButton.CurrentState = !VideoManager.Instance.StreamVideos;
     }
}
