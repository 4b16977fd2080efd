/*
 * Settings row that acts as subscribe or cancel depending on SubscriptionManager.Subscribed, which
 * sets both its title and its tap action. When the user is subscribed, a confirmation alert leads
 * to carrier cancellation through CarrierIAB. Its static result events on CarrierIABManager are
 * set just before the call and cleared by CancelCommonPart when either result arrives. Each result
 * closes settings and shows a one-button alert. When the user is not subscribed, the tap closes
 * settings and hands off to ScenarioManager with Settings as the origin.
 */
using Syvelix.BravaVo;
using UnityEngine;

public class ListItemSubscriptionPanel : SettingsItem, ILanguageChangeListener
{
	public UILabel	_title;
	public SettingsScreenListButton _button;
	public SettingsScreenBackButton	_settingsBackButton;
	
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
		_button = _button.GetComponent<SettingsScreenListButton>();
		_button.TouchNotification = TouchNotificationHandler;
	}

	private void OnDestroy ()
	{
		if (LocationProvider.Instance != null)
			LocationProvider.Instance.UnregisterLanguageChangeListener(this);
	}
	#endregion
	
	#region Private methods
	
	/// <summary>
	/// The title follows the subscription state only at Awake and on language change; other state
	/// changes do not refresh it.
	/// </summary>
	private void SetLocalizedTexts ()
	{
		if (SubscriptionManager.Instance.Subscribed)
		{
			_title.text	= LocationProvider.Instance.GetString("SettingsMenuItemCancelSubscription");
		}
		else
		{
			_title.text	= LocationProvider.Instance.GetString("SettingsMenuItemSubscribe");
		}
	}
	#endregion
	
	#region Public methods
	
	public void TouchNotificationHandler ()
	{
		if (SubscriptionManager.Instance.Subscribed)
		{
			// The alert takes localization keys rather than resolved text; null and
			// CancelSubscription are passed alongside the "No" and "Yes" labels, so declining
			// triggers nothing here.
			WindowsManager.Instance.ShowAlertPopup("SettingsMenuItemCancelSubscription", "AlertPopupCancelSubscription",
					"No", "Yes", null, CancelSubscription);
		}
		else
		{
			Subscribe();
		}
	}	
	#endregion
	
	#region Private methods
	
	private void Subscribe ()
	{
		CloseSettings();
		SubscriptionUtils.SetOrigin(SubscriptionUtils.OriginType.Settings, string.Empty);
		ScenarioManager.Instance.HandleOnClickSettingsSubscription();
	}

	private void CancelSubscription ()
	{
		WindowsManager.Instance.ShowLoadingPopup();
		
		// These are static fields, so assigning them replaces any handler set by other code;
		// CancelCommonPart nulls both once a result arrives.
		CarrierIABManager.cancelFailedEvent = CancelFailed;
		CarrierIABManager.cancelSucceededEvent = CancelSucceeded;
		
		CarrierIAB.Cancel();
	}

	private void CancelSucceeded ()
	{
		CancelCommonPart();
		CloseSettings();
		// Settings is closed again when OK is pressed; the failure popup below passes no callback.
		WindowsManager.Instance.ShowAlertPopupOneButton("AlertPopupOneButtonSubscriptionCancelledTitle", "AlertPopupOneButtonSubscriptionCancelledMsg", "OK", CloseSettings);
	}
	
	/// <summary>
	/// The error text is ignored; every failure shows the same generic message.
	/// </summary>
	private void CancelFailed (string text)
	{
		CancelCommonPart();
		CloseSettings();
		
		WindowsManager.Instance.ShowAlertPopupOneButton("AlertPopupOneButtonSubscriptionErrorTitle", "AlertPopupOneButtonSubscriptionErrorMsg", "OK", null);
	}

	private void CancelCommonPart ()
	{
		CarrierIABManager.cancelFailedEvent		= null;
		CarrierIABManager.cancelSucceededEvent	= null;

		WindowsManager.Instance.HideLoadingPopup();		
	}
	
	private void CloseSettings ()
	{		
		_settingsBackButton.TouchNotification();
	}	
	#endregion	
}
