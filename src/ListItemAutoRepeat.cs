/*
 * Settings row with a toggle that keeps the auto-repeat preference in PlayerPrefs as 1 for on and
 * 0 for off. Awake loads the stored value into the toggle and registers for language changes.
 */
using UnityEngine;

public class ListItemAutoRepeat : SettingsItem, ILanguageChangeListener {

	private const string name = "AutoRepeatItem";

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
		
		// A missing key reads as 0, so auto-repeat starts off.
		_toggleButton.CurrentState = PlayerPrefs.GetInt("auto_repeat", 0) == 1 ? true : false;
		_toggleButton._touchNotification = ToggleAutoRepeat;
	}

	void OnDestroy() {
		if (LocationProvider.Instance != null) {
			LocationProvider.Instance.UnregisterLanguageChangeListener(this);
		}
	}
	
	private void SetLocalizedTexts() {
		_title.text = LocationProvider.Instance.GetString("SettingsMenuItemAutoRepeat");
	}
	
	private void ToggleAutoRepeat() {
		LogFeatureHit(name, ContextState.Settings);
		if (AudioManager.Instance != null) {
			AudioManager.Instance.Play("Select", false);
		}
		// Stores 1 when the toggle reads on and 0 otherwise, the same encoding that Awake reads
		// back.
		PlayerPrefs.SetInt("auto_repeat", !_toggleButton.CurrentState ? 0 : 1);
	}
}
