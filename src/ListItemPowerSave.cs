/*
 * Toggle row that switches the target frame rate between _minFrameRate (power save on) and
 * _maxFrameRate, storing the choice in PlayerPrefs under "frameRate".
 */
using UnityEngine;

public class ListItemPowerSave : SettingsItem, ILanguageChangeListener
{
	private const string name = "PowerSave";
	public UILabel	_title;
	public ToggleButton _toggleButton;
	public int 	_minFrameRate = 30;
	public int 	_maxFrameRate = 60;

	#region Language handling
	void ILanguageChangeListener.LanguageChanged ()
	{
		SetLocalizedTexts();
	}
	#endregion

	#region Unity methods

	private void Awake ()
	{
		if (LocationProvider.Instance != null)
		{
			SetLocalizedTexts();
			LocationProvider.Instance.RegisterLanguageChangeListener(this);
		}

		// The toggle reads on only if the target frame rate equals _minFrameRate exactly; any
		// other value, including Unity's default of -1, reads off.
		_toggleButton.CurrentState = (Application.targetFrameRate == _minFrameRate);
		_toggleButton._touchNotification = TogglePowerSave;
	}

	private void OnDestroy ()
	{
		if (LocationProvider.Instance != null)
			LocationProvider.Instance.UnregisterLanguageChangeListener(this);
	}
	#endregion

	#region Private methods

	private void SetLocalizedTexts ()
	{
		_title.text	= LocationProvider.Instance.GetString("SettingsMenuItemPowerSave");
	}

	private  void TogglePowerSave ()
	{
		// Toggle state true stores _minFrameRate (30 by default) and false stores _maxFrameRate
		// (60); the stored value is read back to apply it.
		PlayerPrefs.SetInt("frameRate", (!_toggleButton.CurrentState) ? _maxFrameRate : _minFrameRate);
		Application.targetFrameRate = PlayerPrefs.GetInt("frameRate");
	}
	#endregion
}
