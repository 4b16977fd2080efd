/*
 * Restore-subscription row offered only to unsubscribed users in BR, FR, MX, northern Latin
 * America or the Southern Cone. A tap logs a feature hit and closes settings. For users
 * LocationProvider places in northern Latin America or the Southern Cone, it then runs a Kiwi SBS
 * restore controller directly. For everyone else it opens the partner restore popup.
 */
using UnityEngine;

public class ListItemRestoreSms : SettingsItem, ILanguageChangeListener
{
	private const string name = "RestoreSMSItem";
	public UILabel _title;
	public SettingsScreenListButton _button;
	public SettingsScreenBackButton _settingsBackButton;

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

    #region Public methods

    public override bool ShouldAppear()
    {
        return ShowRestoreItem();
    }
    #endregion
	
	#region Private methods
	
	private void SetLocalizedTexts ()
	{
		_title.text	= LocationProvider.Instance.GetString("SettingsMenuItemRestoreSms");
	}
	#endregion
	
	#region Public methods
	
	public void TouchNotificationHandler ()
	{
		LogFeatureHit(name, FeatureBase.ContextState.Settings);
		_settingsBackButton.TouchNotification();


		// This test is narrower than ShowRestoreItem's: BR, FR and MX go to the partner popup
		// unless LocationProvider also places them in one of these two regions.
		if (LocationProvider.Instance.IsNorthLatam() || LocationProvider.Instance.IsSouthCone()) 
		{
			var restoreController = Syvelix.BravaVo.SubscriptionFactory.CreateRestoreSubscriptionControllerKiwiSBS(string.Empty);
			restoreController.Restore();
		}
		else
		{
			WindowsManager.Instance.ShowRestoreSubscriptionPartnerPopup();
		}
	}

    /// <summary>
    /// The country or region test and the not-subscribed test must both pass; for example, a
    /// subscribed user in BR gets false and the row is hidden.
    /// </summary>
    private bool ShowRestoreItem()
    {
        bool isCountryOrRegion = LocationProvider.Instance.IsCountry("BR") ||
                                 LocationProvider.Instance.IsCountry("FR") ||
                                 LocationProvider.Instance.IsCountry("MX") ||
                                 LocationProvider.Instance.IsNorthLatam() ||
                                 LocationProvider.Instance.IsSouthCone();
        
        return isCountryOrRegion && !SubscriptionManager.Instance.Subscribed;
    }
	#endregion	
}
