/*
 * Toggle row for push notifications. The toggle's initial state is read once from
 * PushNotificationManager at Awake, and each tap calls Toggle() without passing the button's
 * state, so the manager's own flag decides the result.
 */
using UnityEngine;

public class ListItemPushNotification : SettingsItem, ILanguageChangeListener
{
	private const string name = "PushNotifications";
	public UILabel	 _title;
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
		// Read only here, so a change made elsewhere while the row exists is not reflected in the
		// toggle.
		_toggleButton.CurrentState = PushNotificationManager.Instance.IsEnabled();
		_toggleButton._touchNotification = TogglePushNotifications;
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
		_title.text	= LocationProvider.Instance.GetString("SettingsMenuItemNotificationSettingsKey");
	}

	private void TogglePushNotifications ()
	{
        PushNotificationManager.Instance.Toggle();        
	}
	#endregion
}
