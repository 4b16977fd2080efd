/*
 * Settings row with a toggle that stores baby mode in PlayerPrefs. Awake loads the saved state and
 * registers for language updates, and OnDestroy unregisters.
 */
using UnityEngine;

public class ListItemBabyMode : SettingsItem, ILanguageChangeListener {

	private const string name = "BabyModeItem";
	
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
		
		// Same 0 and 1 encoding as auto_repeat.
		_toggleButton.CurrentState = PlayerPrefs.GetInt("baby_mode", 0) == 1 ? true : false;
		_toggleButton._touchNotification = ToggleBabyMode;
	}
	
	void OnDestroy() {
		if (LocationProvider.Instance != null) {
			LocationProvider.Instance.UnregisterLanguageChangeListener(this);
		}
	}
	
	private void SetLocalizedTexts() {
		_title.text = LocationProvider.Instance.GetString("SettingsMenuItemBabyMode");
	}
	
	private void ToggleBabyMode() {
		LogFeatureHit(name, ContextState.Settings);
		if (AudioManager.Instance != null) {
			AudioManager.Instance.Play("Select", false);
		}
		// Saves 1 when the toggle reads on and 0 otherwise. The key is read only in Awake, so the
		// toggle does not reload while it is alive.
		PlayerPrefs.SetInt("baby_mode", !_toggleButton.CurrentState ? 0 : 1);
	}
}
