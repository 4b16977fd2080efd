/*
 * Toggle row for downloading video over mobile data: the toggle shows VideoManager.Download3G at
 * Awake, and each tap writes the toggle's state back to it, playing a select sound if an
 * AudioManager exists.
 */
using UnityEngine;

public class ListItemThreeGDownload : SettingsItem, ILanguageChangeListener
{
	private const string name = "ThreeGDownloadItem";
	public UILabel 		_title;
	public ToggleButton _toggleButton;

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
		_toggleButton.CurrentState = VideoManager.Instance.Download3G;
		_toggleButton._touchNotification = ToggleDownload3G;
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
		_title.text	= LocationProvider.Instance.GetString("SettingsMenuItemThreeGDownload");
	}

	private void ToggleDownload3G ()
	{
		LogFeatureHit(name, FeatureBase.ContextState.Settings);
		if(AudioManager.Instance != null)
			AudioManager.Instance.Play("Select", false);
		// Copies whatever state the toggle holds when it calls back, so VideoManager ends up
		// matching the toggle rather than being flipped on its own.
		VideoManager.Instance.Download3G = _toggleButton.CurrentState;
	}
	#endregion
}
