/*
 * Drives the settings subscription panel, which shows either a status text chosen from the
 * subscription type or a subscribe button when the user is not subscribed. For carrier plans in
 * MX, and in AR when no cancellation is pending and KiwiPurchaseCybenoArManager reports the plan
 * cancellable, it also shows a cancel button. In MX that button cancels through
 * KiwiPurchaseManager; otherwise it cancels through a new CybenoArSubscriber. Every cancellation
 * outcome goes through CancelCommonPart, which clears callbacks and hides the loading popup, then
 * closes settings and shows an alert. UpdateContent (called from Awake) builds the content and
 * registers for language changes, and OnDestroy unregisters.
 */
using System;
using System.Globalization;
using Syvelix.Billing;
using Syvelix.Billing.Carrier;
using Syvelix.Debugging;
using Syvelix.BravaVo;
using Syvelix.BravaVo.Billing;
using Syvelix.BravaVo.Billing.Android;
using Syvelix.BravaVo.Billing.Android.Carrier;
using NetworkTools;
using UnityEngine;
using Syvelix.BravaVo.Analytics;

public class ListItemIsSubscribedPanel : SettingsItem, ILanguageChangeListener
{
	/// <summary>
	/// Calling its TouchNotification closes the settings screen; used before navigating away and
	/// after each cancellation outcome.
	/// </summary>
	public SettingsScreenBackButton	    _settingsBackButton;
	public GameObject                   _buttonContainer;
    public UILabel                      _buttonText;
    public SettingsScreenListButton     _button;
    /// <summary>
    /// This label and _cancelSymetixButton are shown only by ActivateCancelButton and hidden at the
    /// start of every SetLocalizedTexts.
    /// </summary>
    public UILabel                      _cancelSymetixButtonText;
    public SettingsScreenListButton     _cancelSymetixButton;
    /// <summary>
    /// Always toggled opposite to _buttonContainer: DeactivateButton shows the status,
    /// ActivateButton shows the subscribe button.
    /// </summary>
    public GameObject                   _statusContainer;
	public UILabel                      _statusLabel;
	public UILabel                      _statusContent;

    #region Language handling
    /// <summary>
    /// Rebuilds visibility and button handlers as well as the texts, because SetLocalizedTexts also
    /// decides which containers are active.
    /// </summary>
    void ILanguageChangeListener.LanguageChanged ()
    {
        SetLocalizedTexts();
    }
    #endregion

    #region Unity methods

    private void Awake ()
    {
        // Does nothing if LocationProvider does not exist yet, so the panel then stays in its
        // prefab state.
        UpdateContent();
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
        // Hidden first so that only the carrier branch below can re-enable it; a refresh after the
        // plan changes therefore removes a stale cancel button.
        DeactivateCancelButton();

        _statusLabel.text = LocationProvider.Instance.GetString("SettingsMenuItemSubscription");

        if (SubscriptionManager.Instance.Subscribed)
        {
            SubscriptionType type = SubscriptionManager.Instance.CurrentSubscriptionType;

            Debug.Log ("[ListItemIsSubscribed] type: " + type);
            // A type with no case here leaves _statusContent and both containers as they were.
            switch(type)
            {
                case SubscriptionType.Pending:
                    _statusContent.text = LocationProvider.Instance.GetString("SettingsMenuItemIsSubscribedPending");
                    DeactivateButton();
                    break;

                case SubscriptionType.Carrier:
                    if (LocationProvider.Instance.IsCountry("BR"))
                    {
                        string sku = SubscriptionManager.Instance.Sku;
                        // In BR the status format receives this value, derived from the current
                        // sku, as its {0} argument.
                        string la = CarrierIabHelper.GetLaFromSku(sku);
                        _statusContent.text = string.Format(LocationProvider.Instance.GetString("SettingsMenuItemIsSubscribedCarrier"), la);
                    }
                    else if (LocationProvider.Instance.IsCountry("MX") ||
                            (LocationProvider.Instance.IsCountry("AR") &&
                            (SubscriptionManager.Instance.CurrentCancellationType == CancellationType.None &&
                            KiwiPurchaseCybenoArManager.Instance.IsCancellable())))
                    {
                        // Mexico always offers cancellation; Argentina only when no cancellation is
                        // pending and the manager reports the plan as cancellable.
                        ActivateCancelButton();
                        // This is the only place alignment is set, and nothing resets it, so it
                        // stays left-aligned for later refreshes of this instance.
                        _statusContent.alignment = NGUIText.Alignment.Left;
                        _statusContent.text = LocationProvider.Instance.GetString("SettingsMenuItemIsSubscribedCarrier");
                    }
                    else
                    {
                        _statusContent.text = LocationProvider.Instance.GetString("SettingsMenuItemIsSubscribedCarrier");
                    }
                    
                    // The cancel button is a separate object, so hiding the subscribe button here
                    // does not undo ActivateCancelButton.
                    DeactivateButton();
                    break;

                case SubscriptionType.GooglePlay:
                    _statusContent.text = LocationProvider.Instance.GetString("SettingsMenuItemIsSubscribed");
                    DeactivateButton();
                    break;

                case SubscriptionType.DirectBilling:
                    _statusContent.text = LocationProvider.Instance.GetString("SettingsMenuItemIsSubscribed");
                    DeactivateButton();
                    break;

                case SubscriptionType.FreeDays:
                    // The free days remaining fill the {0} placeholder of the localized text.
                    _statusContent.text = string.Format(LocationProvider.Instance.GetString("SettingsMenuItemIsSubscribedWithFreeDays"), SubscriptionManager.FreeDaysLeft());
                    DeactivateButton();
                    break;

                case SubscriptionType.FreeMinutes:
                    // Free-minutes users see the subscribe button instead of a status, so
                    // _statusContent is not updated in this case.
                    ActivateButton();
                    break;

                case SubscriptionType.Giftcard:
                    string subscription = LocationProvider.Instance.GetString("SettingsMenuItemIsSubscribed");
                    string expirationDate = GiftCardExpirationDateMessage();
                    // Two lines: the generic subscribed text, then the expiration message.
                    _statusContent.text = subscription + "\n" + expirationDate;
                    DeactivateButton();
                    break;

                case SubscriptionType.None:
                    _statusContent.text = LocationProvider.Instance.GetString("SettingsMenuItemIsSubscribed");
                    DeactivateButton();
                    break;
            }
		}
		else
		{
			_statusContent.text = LocationProvider.Instance.GetString("SettingsMenuItemIsNotSubscribed");
			ActivateButton();
        }
	}

    /// <summary>
    /// If the localized format is empty the bare date is returned; otherwise the date fills its
    /// {0}, e.g. a format "Valid until {0}" gives that phrase followed by the short date.
    /// </summary>
    private string GiftCardExpirationDateMessage()
    {
        string expirationDate = GiftcardExpirationDate();
        string expirationFormat = LocationProvider.Instance.GetString("SettingsMenuItemExpirationDateKey");

        if (string.IsNullOrEmpty(expirationFormat))
        {
            return expirationDate;
        }
        else
        {
            return string.Format(expirationFormat, expirationDate);
        }
    }

    private string GiftcardExpirationDate()
    {
        CultureInfo culture;

        try
        {
            // CurrentLanguage must be a culture name; if CreateSpecificCulture throws
            // ArgumentException, the exception is reported and the device's current culture is
            // used instead.
            culture = CultureInfo.CreateSpecificCulture(LocationProvider.Instance.CurrentLanguage);
        }
        catch (ArgumentException e)
        {
            SceneManager.Instance.HandleException(e.Message, e.StackTrace, LogType.Exception);
            culture = CultureInfo.CurrentCulture;
        }

        // The "d" format is the culture's short date pattern, so field order follows the language
        // (month/day/year for en-US, day/month/year for many others).
        return KiwiManager.Instance.GiftcardExpirationDate().ToString("d", culture);
    }

    /// <summary>
    /// Handler for the subscribe button: logs the Adjust click event, closes settings, and tags the
    /// origin as Settings before ScenarioManager starts the purchase flow.
    /// </summary>
    public void TouchNotificationHandler ()
    {
        AdjustPlugin.Instance.LogEvent(AdjustEvent.CLICK_SUBSCRIBE_BUTTON_IN_POPUP);
        _settingsBackButton.TouchNotification();
        SubscriptionUtils.SetOrigin(SubscriptionUtils.OriginType.Settings, string.Empty);
        ScenarioManager.Instance.HandleOnClickSettingsSubscription();
    }

    private void CancelSymetixSubscription ()
    {
        WindowsManager.Instance.ShowLoadingPopup();

        // The callbacks are assigned before the cancel call starts; they stay on the shared
        // manager until CancelCommonPart clears them.
        KiwiPurchaseManager.Instance.subscriptionCancelSuccessEvent = () => CancelSucceeded();
        KiwiPurchaseManager.Instance.subscriptionCancelErrorEvent = (string error) => CancelFailed(error);
        KiwiPurchaseManager.Instance.CancelSubscriptionBySmt();
    }

    private void CancelCybenoArSubscription ()
    {
        WindowsManager.Instance.ShowLoadingPopup();

        // This path passes its three callbacks, including a pending outcome, directly to the
        // subscriber, so no manager fields are involved.
        CybenoArSubscriber subscriber = new CybenoArSubscriber();
        subscriber.Cancel(CancelSucceeded, CancelFailed, CancelPending);
    }

    private void ShowSMTCancellationPopup(string title)
    {
        DateTime toleranceDate = SubscriptionManager.Instance.GetOfflineToleranceDate();
        string btMsg = LocationProvider.Instance.GetString("OK");
        // The localized text receives the tolerance date's day, month and year as {0}, {1} and
        // {2}; the popup has no close callback.
        string msg = string.Format(LocationProvider.Instance.GetString("SmtCancellationMsgKey"), toleranceDate.Day, toleranceDate.Month, toleranceDate.Year);
        WindowsManager.Instance.ShowAlertPopupOneButtonResolvedText(title, msg, btMsg, null);
    }

    private void CancelSucceeded()
    {
        CancelCommonPart();
        CloseSettings();

        string title = LocationProvider.Instance.GetString("AlertPopupOneButtonSubscriptionCancelledTitle");
        // In MX the subscription is not marked unsubscribed here; the popup explains the offline
        // tolerance date instead.
        if (LocationProvider.Instance.IsCountry("MX"))
        {
            ShowSMTCancellationPopup(title);
        }
        else
        {
            string msg = LocationProvider.Instance.GetString("AlertPopupOneButtonSubscriptionCancelledMsg");
            string btMsg = LocationProvider.Instance.GetString("OK");
            // Marks the user unsubscribed before the popup opens; the popup's OK closes settings
            // again.
            SubscriptionManager.Instance.SetUnsubscribed ();
            WindowsManager.Instance.ShowAlertPopupOneButtonResolvedText(title, msg, btMsg, CloseSettings);
        }
    }

    private void CancelFailed(string error)
    {
        CancelCommonPart();
        CloseSettings();

        string title = LocationProvider.Instance.GetString("AlertPopupOneButtonSubscriptionErrorTitle");
        // Only the exact error "NoSubscription" gets the tolerance-date popup, shown under the
        // error title; any other error shows the generic error message.
        if (error.Equals("NoSubscription"))
        {
            ShowSMTCancellationPopup(title);
        }
        else
        {
            string msg = LocationProvider.Instance.GetString("AlertPopupOneButtonSubscriptionErrorMsg");
            string btMsg = LocationProvider.Instance.GetString("OK");
            WindowsManager.Instance.ShowAlertPopupOneButtonResolvedText(title, msg, btMsg, null);
        }
    }

    private void CancelPending()
    {
        CancelCommonPart();
        CloseSettings();

        string msg = LocationProvider.Instance.GetString("CarrierBillingPendingCancellationMessage");
        string btMsg = LocationProvider.Instance.GetString("OK");
        // The pending popup has no title.
        WindowsManager.Instance.ShowAlertPopupOneButtonResolvedText (String.Empty, msg, btMsg, CloseSettings);
    }
    private void CloseSettings()
    {
        _settingsBackButton.TouchNotification();
    }

    private void CancelCommonPart()
    {
        // Cleared so that later manager events no longer call back into this panel.
        KiwiPurchaseManager.Instance.subscriptionCancelSuccessEvent = null;
        KiwiPurchaseManager.Instance.subscriptionCancelErrorEvent = null;
        WindowsManager.Instance.HideLoadingPopup();
    }

    private void ActivateButton()
    {
        _statusContainer.SetActive(false);
        _buttonContainer.SetActive(true);

        _buttonText.text = LocationProvider.Instance.GetString("SettingsMenuItemSubscribe");
        // Also sets the subscribe button's handler each time the button is shown.
        _button = _button.GetComponent<SettingsScreenListButton>();
        _button.TouchNotification = TouchNotificationHandler;
    }

    private void ActivateCancelButton()
    {
        _cancelSymetixButton.gameObject.SetActive(true);
        _cancelSymetixButtonText.gameObject.SetActive(true);

        // Fixed text rather than a LocationProvider key, so it does not change on a language
        // switch.
        _cancelSymetixButtonText.text = "Cancelar Suscripción";

        // In MX the button cancels through KiwiPurchaseManager; any other country that reaches
        // here (AR from SetLocalizedTexts) uses the CybenoAr subscriber.
        if (LocationProvider.Instance.IsCountry("MX"))
            _cancelSymetixButton.TouchNotification = CancelSymetixSubscription;
        else
            _cancelSymetixButton.TouchNotification = CancelCybenoArSubscription;
    }

    private void DeactivateCancelButton()
    {
        // Removes the handler as well as hiding the button, so a hidden button cannot start a
        // cancellation.
        _cancelSymetixButton.TouchNotification = null;
        _cancelSymetixButton.gameObject.SetActive(false);
        _cancelSymetixButtonText.gameObject.SetActive(false);
    }

    private void DeactivateButton()
    {
        _statusContainer.SetActive(true);
        _buttonContainer.SetActive(false);
    }
    #endregion

    #region Public methods

    /// <summary>
    /// Public so that other code can refresh the panel after the subscription changes; each call
    /// both rebuilds the content and registers the listener.
    /// </summary>
    public void UpdateContent()
    {
        if (LocationProvider.Instance != null)
        {
            SetLocalizedTexts();
            LocationProvider.Instance.RegisterLanguageChangeListener(this);
        }
    }
    #endregion
}
