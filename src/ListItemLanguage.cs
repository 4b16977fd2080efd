/*
 * Settings row that opens the language popup when tapped; it localizes its title at Awake and
 * whenever LocationProvider reports a language change, and unregisters on destroy.
 */
using UnityEngine;

public class ListItemLanguage : SettingsItem, ILanguageChangeListener
{
	public UILabel	 _title;
	public SettingsScreenListButton _button;

	#region Language handling
	void ILanguageChangeListener.LanguageChanged ()
	{
		SetLocalizedTexts();
	}
	#endregion

	#region Unity methods

	private void Awake ()
	{
		// The title is set only if LocationProvider exists at Awake, but the button handler is
		// wired either way.
		if (LocationProvider.Instance != null)
		{
			SetLocalizedTexts();
			LocationProvider.Instance.RegisterLanguageChangeListener(this);
		}
		_button = _button.GetComponent<SettingsScreenListButton>();
		_button.TouchNotification = TouchNotificationHandler;
	}

	private void OnDestroy ()
	{
		if (LocationProvider.Instance != null)
			LocationProvider.Instance.UnregisterLanguageChangeListener(this);
	}
	#endregion

	#region Public methods

	public void TouchNotificationHandler ()
	{
		WindowsManager.Instance.ShowLanguagePopup();
	}
	#endregion

	#region Private methods

	private void SetLocalizedTexts ()
	{
		_title.text	= LocationProvider.Instance.GetString("LanguageTitle");
	}
	#endregion
}
