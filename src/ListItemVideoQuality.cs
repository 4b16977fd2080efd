/*
 * Settings row with a localized title that toggles high-quality video and saves the choice to
 * PlayerPrefs. It follows language changes while it is registered with LocationProvider.
 */
using Syvelix.BravaVo;
using UnityEngine;

public class ListItemVideoQuality : SettingsItem, ILanguageChangeListener
{
	private const string name = "VideoQualityItem";

	public UILabel _title;

	public ToggleButton _toggleButton;

	void ILanguageChangeListener.LanguageChanged()
	{
		SetLocalizedTexts();
	}

	private void Awake()
	{
		// If there is no provider at Awake, the title stays unlocalized and no listener is
		// registered; OnDestroy makes the same check.
		if (LocationProvider.Instance != null)
		{
			SetLocalizedTexts();

			LocationProvider.Instance.RegisterLanguageChangeListener(this);
		}

		// Reads the stored preference so the toggle opens in the state last saved by
		// ToggleHighQualityVideos.
		_toggleButton.CurrentState = PortabilityConstraints.UseHighResolutionVideos();
		_toggleButton._touchNotification = ToggleHighQualityVideos;
	}

	private void OnDestroy()
	{
		if (LocationProvider.Instance != null)
		{
			LocationProvider.Instance.UnregisterLanguageChangeListener(this);
		}
	}

	private void SetLocalizedTexts()
	{
		_title.text = LocationProvider.Instance.GetString("SettingsMenuItemHighQualityVideo");
	}

	private void ToggleHighQualityVideos()
	{
		LogFeatureHit(name, FeatureBase.ContextState.Settings);

		if (AudioManager.Instance != null)
		{
			AudioManager.Instance.Play("Select", false);
		}

		// Stores whatever state the toggle holds when the notification fires, as 1 or 0, and Save
		// writes it out at once.
		PlayerPrefs.SetInt("UseHighQualityVideos", _toggleButton.CurrentState ? 1 : 0);
		PlayerPrefs.Save();
	}
}
