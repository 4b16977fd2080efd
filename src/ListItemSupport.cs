/*
 * Support row built on a hold button. A plain tap opens the support web page only while the secret
 * screen controller reports its screen closed. Press and drag-out events are passed unchanged to
 * that controller.
 */
using UnityEngine;

public class ListItemSupport : SettingsItem, ILanguageChangeListener
{
	private const string name = "SupportItem";
	public UILabel _title;
	public SettingsScreenListHoldButton _button;
	public SettingsScreenSecretButtonController _secretScreenController;
		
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
		// All three notifications are wired here; _secretScreenController is first used when one
		// of them fires.
		_button = _button.GetComponent<SettingsScreenListHoldButton>();
		_button.TouchNotification = TouchNotificationHandler;
		_button.PressNotification = PressNotificationHandler;
		_button.DragOutNotification = DragOutNotificationHandler;		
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
		// While the secret screen is open, a tap neither logs a feature hit nor opens the support
		// page.
		if (_secretScreenController.IsScreenOpen == false) 
		{
			LogFeatureHit(name, FeatureBase.ContextState.Settings);
			OpinionHelpSupportPopup.OpenSupportWebPage();
		}
	}
	
	private void PressNotificationHandler (bool isPressed)
	{
		_secretScreenController.OnPressHandler(isPressed);
	}	
	
	private void DragOutNotificationHandler (bool isOver)
	{
		_secretScreenController.OnDragOutHandler(isOver);
	}	
	#endregion
	
	#region Private methods
	
	private void SetLocalizedTexts ()
	{		
		_title.text	= LocationProvider.Instance.GetString("SettingsMenuItemSupport");
	}
	#endregion	
}
