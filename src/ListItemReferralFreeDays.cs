/*
 * Referral row whose tap closes settings, records "Settings" as the referral origin in
 * AnalyticsManager, logs a "Show Referral Screen" event carrying that origin, and opens the
 * free-days referral popup. ShouldAppear defers to ScenarioManager.ShouldShowReferral.
 */
using UnityEngine;
using System.Collections.Generic;
using Syvelix.Platform;
using System.Text;
using System.Security.Cryptography;

public class ListItemReferralFreeDays : SettingsItem, ILanguageChangeListener
{	
	private const string name = "FreeDaySettingsItem";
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
        var locationProvider = LocationProvider.Instance;

        if (locationProvider != null)
		{
			SetLocalizedTexts();
            locationProvider.RegisterLanguageChangeListener(this);
		}
		_button = _button.GetComponent<SettingsScreenListButton>();
		_button.TouchNotification = TouchNotificationHandler;
        // The object deactivates itself at the end of Awake, so it starts hidden. Listener
        // registration and button wiring done above remain in place.
        gameObject.SetActive(false);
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
		_title.text	= LocationProvider.Instance.GetString("SendReferralTableRow");
	}
	#endregion
	
	#region Public methods
	
	public void TouchNotificationHandler ()
	{
		LogFeatureHit(name, FeatureBase.ContextState.Settings);
		_settingsBackButton.TouchNotification();

		// Set before the dictionary is built because the "Origin" entry is read back from this
		// property.
		AnalyticsManager.Instance.ReferralOrigin = "Settings";
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary["Origin"] = AnalyticsManager.Instance.ReferralOrigin;
		AnalyticsManager.Instance.LogEvent("Show Referral Screen", dictionary, 1, true);
		WindowsManager.Instance.ShowReferralFreeDaysPopup();
	}

    /// <summary>
    /// Defaults to true, so without a ScenarioManager the row may appear.
    /// </summary>
    public override bool ShouldAppear()
    {
        bool referralScenario = true;
        
        if (ScenarioManager.Instance != null)
        {
            referralScenario = ScenarioManager.Instance.ShouldShowReferral();
        }
        
        return referralScenario; 
    }
	#endregion	
}
