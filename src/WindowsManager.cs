/*
 * Creates and stacks the app's popups and overlay screens from Inspector-assigned prefabs, each
 * inside a freshly instantiated window wrapper placed in front of the camera. Nearly every public
 * Show or Create method follows one path: pick a prefab (often by flow template, country or
 * promotion), pass its component to ShowPopup, and, if a popup came back, call that popup's
 * SetupPopup or state change. ShowPopup owns the shared state. That state is the list of blocking
 * wrappers, whose last entry decides where the next window sits, and the static drag-block flags
 * on the world and wagon managers, which stay set while that list is non-empty. Blocking popups
 * receive ClosePopup as their close callback, which restores background volume, removes the
 * wrapper and lifts the drag block once the list is empty. Awake must run before any popup is
 * shown because it creates the list.
 */
using UnityEngine;
using System.Collections.Generic;
using Syvelix.BravaVo;
using TalviRix;
using System;

/// <summary>
/// Scene-persistent MonoBehaviour reached through Instance. The public prefab fields are serialized
/// and set in the Inspector, and each has a matching get/set property so other code can swap a
/// prefab at run time.
/// </summary>
public class WindowsManager : MonoBehaviour
{
    public Camera _camera;                      // camera that the popups will be drawn
    public WindowWrapper _windowWrapperPrefab;  // window wrapper obj that contatin info abount popup
  
    //This prefab loads all popups prefabs on them respective places
    public GameObject _subscriptionPopupWhitePrefab;
    /// <summary>
    /// Every Show method reads one of these fields with GetComponent&lt;T&gt;() and passes the
    /// result to ShowPopup, which instantiates that component's gameObject. So each prefab used
    /// must be assigned and must carry the component type its Show method requests.
    /// </summary>
    public GameObject _subscriptionPopupPurplePrefab;
    public GameObject _subscriptionPopupOrangePrefab;
    public GameObject _subscriptionPopupOrangeGooglePlayPrefab;
    public GameObject _subscriptionPopupOrangeGoogleAndPartnerPrefab;
    public GameObject _restoreSubscriptionPopupOrangePartnerPrefab;
    public GameObject _restoreSubscriptionPopupSymetixPrefab;
    public GameObject _subscriptionPopupOrangeFortumoPrefab;
    public GameObject _informationPopupPrefab;
    public GameObject _toastPopupPrefab;
    public GameObject _alertPopupPrefab;
    public GameObject _alertPopupOneButtonPrefab;
    public GameObject _loadingPopupPrefab;
    public GameObject _downloadResoucesPopupPrefab;
    public GameObject _settingsScreenPrefab;
    public GameObject _opinionHelpSupportSelectionScreen;
    public GameObject _feedbackScreenPrefab;
    public GameObject _promocodeScreenPrefab;
    public GameObject _loadNewDataScreenPrefab;
    public GameObject _fullScreenWaitPopupPrefab;
    public GameObject _legalTextPopupPrefab;
    public GameObject _dataUseTextPopupPrefab;
    public GameObject _carrierBillingStartPopupPrefab;
    public GameObject _carrierBillingPhoneInputBluePopupPrefab;
    public GameObject _carrierBillingPhoneInputOrangePopupPrefab;
    public GameObject _carrierBillingRestorePhoneInputOrangePopupPrefab;
    public GameObject _carrierBillingPinInputBluePopupPrefab;
    public GameObject _carrierBillingPinInputOrangePopupPrefab;
    public GameObject _carrierBillingPinNotReceivedOrangePopup;
    public GameObject _carrierBillingSuccessBluePopupPrefab;
    public GameObject _carrierBillingSuccessOrangePopupPrefab;
    public GameObject _giftcardSuccessBluePopupPrefab;
    public GameObject _blueAlertPopupPrefab;
    public GameObject _blueAlertPopupOneButtonPrefab;
    public GameObject _orangeAlertPopupOneButtonPrefab;
    public GameObject _waitingBluePopupPrefab;
    public GameObject _waitingOrangePopupPrefab;
    public GameObject _optInBluePopupPrefab;
    public GameObject _optInOrangePopupPrefab;
    public GameObject _messagePopupPrefab;
    public GameObject _subscriptionConfirmationBluePopup;
    public GameObject _subscriptionConfirmationOrangePopup;
    public GameObject _parentalGateOrangePopupPrefab;
    public GameObject _languageBluePopupPrefab;
    public GameObject _fortumoFRSuccessBluePopupPrefab;
    public GameObject _fortumoFRInfoServicePrefab;
    public GameObject _fortumoFRCancelInfoPrefab;
    public GameObject _fortumoFRSettingsScreenPrefab;
	public GameObject _freeMinutesPopupPrefab;
	public GameObject _freeMinutesOverPopupPrefab;
	public GameObject _freeDaysWonPopupPrefab;
    public GameObject _referralFreeDaysSuccessPopupPrefab;
    public GameObject _createAccountBluePopupPrefab;
    public GameObject _genericSuccessBluePopupPrefab;
    public GameObject _signInBluePopupPrefab;
    public GameObject _accountSettingsPopupPrefab;
    public GameObject _referralFreeDaysPopupPrefab;
    public GameObject _subscriptionPopupBlueCarrierHubPrefab;
    public GameObject _subscriptionWhiteGoogleAndPartnerPrefab;
    public GameObject _talviRixPopupPrefab;
	public GameObject _talviRixPartyPopupPrefab;
	public GameObject _talviRixStoriesPopupPrefab;
    public GameObject _videoWagonDownloadTutorialPopupPrefab;
    public GameObject _videoWagonStreamingTutorialPopupPrefab;
    public GameObject _carrierSelectPopupBluePrefab;
    public GameObject _partnerWelcomePopupPrefab;
    public GameObject _partnerRestoreErrorPopupPrefab;
    public GameObject _platformSubscriptionPopupPrefab;
    public GameObject _christmasPlatformSubscriptionPopupPrefab;
    public GameObject _churnPopupPrefab;
    public GameObject _orlandoPromotionAccountPopupPrefab;
    public GameObject _orlandoPromotionHotsitePopupPrefab;
    public GameObject _orlandoPromotionSubscriptionPopupPrefab;
    public GameObject _elvivoPopupPrefab;

    /// <summary>
    /// Handles to the live loading popup, settings screen, promocode screen and load-new-data
    /// screen, kept so the matching Hide or Is method can reach them. The loading handle also stops
    /// a second loading popup from being created while one is tracked.
    /// </summary>
    private LoadingPopup _loadingPopupInstance;
    private SettingsScreen _settingsScreenInstance;
    private PromocodeScreen _promocodeScreenInstance;
    private LoadNewDataScreen _loadNewDataScreenInstance;

    /// <summary>
    /// When true, ShowParentalGateOrangePopup creates no gate and runs its success callback at
    /// once.
    /// </summary>
    public bool _disableParentalGate = false;

    /// <summary>
    /// Holds the wrappers of blocking popups only, in opening order. The last entry is the stack
    /// top used to place the next window, and an empty list means world and wagon dragging may
    /// resume. Non-blocking popups are never added.
    /// </summary>
    private List<WindowWrapper> _windowsList;

    // singleton for menu and others bgs
    private static WindowsManager _instance;

    /// <summary>
    /// Z step between a new window and the current stack top: each new window sits this much lower
    /// in z than the top. For example, a top at z=10 with the default 1.0 puts the new window at
    /// z=9.
    /// </summary>
    public float _distanceBetweenWindows = 1.0f;
    /// <summary>
    /// Z distance added to the camera position for a window opened while no blocking window is
    /// open. For example, a camera at z=-10 with the default 10.0 puts the window at z=0.
    /// </summary>
    public float _offset = 10.0f;

    //getters
    public Camera Cam
    {
        // This and the following properties are plain pass-throughs to the serialized fields.
        // Setting one changes the prefab used by the next Show call, not popups already open.
        get { return _camera; }
        set { _camera = value; }
    }

    public WindowWrapper WindowWrapperPrefab
    {
        get { return _windowWrapperPrefab; }
        set { _windowWrapperPrefab = value; }
    }

    public GameObject SubscriptionPopupWhitePrefab
    {
        get { return _subscriptionPopupWhitePrefab; }
        set { _subscriptionPopupWhitePrefab = value; }
    }

    public GameObject SubscriptionPopupPurplePrefab
    {
        get { return _subscriptionPopupPurplePrefab; }
        set { _subscriptionPopupPurplePrefab = value; }
    }

    public GameObject SubscriptionPopupOrangePrefab
    {
        get { return _subscriptionPopupOrangePrefab; }
        set { _subscriptionPopupOrangePrefab = value; }
    }

    public GameObject SubscriptionPopupOrangeGooglePlayPrefab
    {
        get { return _subscriptionPopupOrangeGooglePlayPrefab; }
        set { _subscriptionPopupOrangeGooglePlayPrefab = value; }
    }

    public GameObject SubscriptionPopupOrangeGoogleAndPartnerPrefab
    {
        get { return _subscriptionPopupOrangeGoogleAndPartnerPrefab; }
        set { _subscriptionPopupOrangeGoogleAndPartnerPrefab = value; }
    }

    public GameObject RestoreSubscriptionPopupOrangePartnerPrefab
    {
        get { return _restoreSubscriptionPopupOrangePartnerPrefab; }
        set { _restoreSubscriptionPopupOrangePartnerPrefab = value; }
    }

    public GameObject RestoreSubscriptionPopupSymetixPrefab
    {
        get { return _restoreSubscriptionPopupSymetixPrefab; }
        set { _restoreSubscriptionPopupSymetixPrefab = value; }
    }

    public GameObject SubscriptionPopupOrangeFortumoPrefab
    {
        get { return _subscriptionPopupOrangeFortumoPrefab; }
        set { _subscriptionPopupOrangeFortumoPrefab = value; }
    }

    public GameObject InformationPopupPrefab
    {
        get { return _informationPopupPrefab; }
        set { _informationPopupPrefab = value; }
    }

    public GameObject ToastPopupPrefab
    {
        get { return _toastPopupPrefab; }
        set { _toastPopupPrefab = value; }
    }

    public GameObject AlertPopupPrefab
    {
        get { return _alertPopupPrefab; }
        set { _alertPopupPrefab = value; }
    }

    public GameObject AlertPopupOneButtonPrefab
    {
        get { return _alertPopupOneButtonPrefab; }
        set { _alertPopupOneButtonPrefab = value; }
    }

    public GameObject LoadingPopupPrefab
    {
        get { return _loadingPopupPrefab; }
        set { _loadingPopupPrefab = value; }
    }

    public GameObject DownloadResoucesPopupPrefab
    {
        get { return _downloadResoucesPopupPrefab; }
        set { _downloadResoucesPopupPrefab = value; }
    }

    public GameObject SettingsScreenPrefab
    {
        get { return _settingsScreenPrefab; }
        set { _settingsScreenPrefab = value; }
    }

    public GameObject OpinionHelpSupportSelectionScreen
    {
        get { return _opinionHelpSupportSelectionScreen; }
        set { _opinionHelpSupportSelectionScreen = value; }
    }

    public GameObject FeedbackScreenPrefab
    {
        get { return _feedbackScreenPrefab; }
        set { _feedbackScreenPrefab = value; }
    }

    public GameObject PromocodeScreenPrefab
    {
        get { return _promocodeScreenPrefab; }
        set { _promocodeScreenPrefab = value; }
    }

    public GameObject LoadNewDataScreenPrefab
    {
        get { return _loadNewDataScreenPrefab; }
        set { _loadNewDataScreenPrefab = value; }
    }

    public GameObject FullScreenWaitPopupPrefab
    {
        get { return _fullScreenWaitPopupPrefab; }
        set { _fullScreenWaitPopupPrefab = value; }
    }

    public GameObject LegalTextPopupPrefab
    {
        get { return _legalTextPopupPrefab; }
        set { _legalTextPopupPrefab = value; }
    }

    public GameObject DataUseTextPopupPrefab
    {
        get { return _dataUseTextPopupPrefab; }
        set { _dataUseTextPopupPrefab = value; }
    }

    public GameObject CarrierBillingStartPopupPrefab
    {
        get { return _carrierBillingStartPopupPrefab; }
        set { _carrierBillingStartPopupPrefab = value; }
    }

    public GameObject CarrierBillingPhoneInputBluePopupPrefab
    {
        get { return _carrierBillingPhoneInputBluePopupPrefab; }
        set { _carrierBillingPhoneInputBluePopupPrefab = value; }
    }

    public GameObject CarrierBillingPhoneInputOrangePopupPrefab
    {
        get { return _carrierBillingPhoneInputOrangePopupPrefab; }
        set { _carrierBillingPhoneInputOrangePopupPrefab = value; }
    }

    public GameObject CarrierBillingRestorePhoneInputOrangePopupPrefab
    {
        get { return _carrierBillingRestorePhoneInputOrangePopupPrefab; }
        set { _carrierBillingRestorePhoneInputOrangePopupPrefab = value; }
    }

    public GameObject CarrierBillingPinInputBluePopupPrefab
    {
        get { return _carrierBillingPinInputBluePopupPrefab; }
        set { _carrierBillingPinInputBluePopupPrefab = value; }
    }

    public GameObject CarrierBillingPinInputOrangePopupPrefab
    {
        get { return _carrierBillingPinInputOrangePopupPrefab; }
        set { _carrierBillingPinInputOrangePopupPrefab = value; }
    }

    public GameObject CarrierBillingPinNotReceivedOrangePopup
    {
        get { return _carrierBillingPinNotReceivedOrangePopup; }
        set { _carrierBillingPinNotReceivedOrangePopup = value; }
    }

    public GameObject CarrierBillingSuccessBluePopupPrefab
    {
        get { return _carrierBillingSuccessBluePopupPrefab; }
        set { _carrierBillingSuccessBluePopupPrefab = value; }
    }

    public GameObject CarrierBillingSuccessOrangePopupPrefab
    {
        get { return _carrierBillingSuccessOrangePopupPrefab; }
        set { _carrierBillingSuccessOrangePopupPrefab = value; }
    }

    public GameObject GiftcardSuccessBluePopupPrefab
    {
        get { return _giftcardSuccessBluePopupPrefab; }
        set { _giftcardSuccessBluePopupPrefab = value; }
    }

    public GameObject BlueAlertPopupPrefab
    {
        get { return _blueAlertPopupPrefab; }
        set { _blueAlertPopupPrefab = value; }
    }

    public GameObject BlueAlertPopupOneButtonPrefab
    {
        get { return _blueAlertPopupOneButtonPrefab; }
        set { _blueAlertPopupOneButtonPrefab = value; }
    }

    public GameObject OrangeAlertPopupOneButtonPrefab
    {
        get { return _orangeAlertPopupOneButtonPrefab; }
        set { _orangeAlertPopupOneButtonPrefab = value; }
    }

    public GameObject WaitingBluePopupPrefab
    {
        get { return _waitingBluePopupPrefab; }
        set { _waitingBluePopupPrefab = value; }
    }

    public GameObject WaitingOrangePopupPrefab
    {
        get { return _waitingOrangePopupPrefab; }
        set { _waitingOrangePopupPrefab = value; }
    }

    public GameObject OptInBluePopupPrefab
    {
        get { return _optInBluePopupPrefab; }
        set { _optInBluePopupPrefab = value; }
    }

    public GameObject OptInOrangePopupPrefab
    {
        get { return _optInOrangePopupPrefab; }
        set { _optInOrangePopupPrefab = value; }
    }

    public GameObject MessagePopupPrefab
    {
        get { return _messagePopupPrefab; }
        set { _messagePopupPrefab = value; }
    }

    public GameObject SubscriptionConfirmationBluePopup
    {
        get { return _subscriptionConfirmationBluePopup; }
        set { _subscriptionConfirmationBluePopup = value; }
    }

    public GameObject SubscriptionConfirmationOrangePopup
    {
        get { return _subscriptionConfirmationOrangePopup; }
        set { _subscriptionConfirmationOrangePopup = value; }
    }

    public GameObject ParentalGateOrangePopupPrefab
    {
        get { return _parentalGateOrangePopupPrefab; }
        set { _parentalGateOrangePopupPrefab = value; }
    }

    public GameObject LanguageBluePopupPrefab
    {
        get { return _languageBluePopupPrefab; }
        set { _languageBluePopupPrefab = value; }
    }

    public GameObject FortumoFrSuccessBluePopupPrefab
    {
        get { return _fortumoFRSuccessBluePopupPrefab; }
        set { _fortumoFRSuccessBluePopupPrefab = value; }
    }

    public GameObject FortumoFRInfoServicePrefab
    {
        get { return _fortumoFRInfoServicePrefab; }            
        set { _fortumoFRInfoServicePrefab = value; }
    }

    public GameObject FortumoFRCancelInfoPrefab
    {
        get { return _fortumoFRCancelInfoPrefab; }
        set { _fortumoFRCancelInfoPrefab = value; }
    }

    public GameObject FortumoFRSettingsScreenPrefab
    {
        get { return _fortumoFRSettingsScreenPrefab; }
        set { _fortumoFRSettingsScreenPrefab = value; }
    }

    public GameObject FreeMinutesPopupPrefab
    {
        get { return _freeMinutesPopupPrefab; }
        set { _freeMinutesPopupPrefab = value; }
    }

    public GameObject FreeMinutesOverPopupPrefab
    {
        get { return _freeMinutesOverPopupPrefab; }
        set { _freeMinutesOverPopupPrefab = value; }
    }

    public GameObject FreeDaysWonPopupPrefab
    {
        get { return _freeDaysWonPopupPrefab; }
        set { _freeDaysWonPopupPrefab = value; }
    }

    public GameObject ReferralFreeDaysSuccessPopupPrefab
    {
        get { return _referralFreeDaysSuccessPopupPrefab; }
        set { _referralFreeDaysSuccessPopupPrefab = value; }
    }

    public GameObject CreateAccountBluePopupPrefab
    {
        get { return _createAccountBluePopupPrefab; }
        set { _createAccountBluePopupPrefab = value; }
    }

    public GameObject GenericSuccessBluePopupPrefab
    {
        get { return _genericSuccessBluePopupPrefab; }
        set { _genericSuccessBluePopupPrefab = value; }
    }

    public GameObject SignInBluePopupPrefab
    {
        get { return _signInBluePopupPrefab; }
        set { _signInBluePopupPrefab = value; }
    }

    public GameObject AccountSettingsPopupPrefab
    {
        get { return _accountSettingsPopupPrefab; }
        set { _accountSettingsPopupPrefab = value; }
    }

    public GameObject ReferralFreeDaysPopupPrefab
    {
        get { return _referralFreeDaysPopupPrefab; }
        set { _referralFreeDaysPopupPrefab = value; }
    }

    public GameObject SubscriptionPopupBlueCarrierHubPrefab
    {
        get { return _subscriptionPopupBlueCarrierHubPrefab; }
        set { _subscriptionPopupBlueCarrierHubPrefab = value; }
    }

    public GameObject SubscriptionWhiteGoogleAndPartnerPrefab
    {
        get { return _subscriptionWhiteGoogleAndPartnerPrefab; }
        set { _subscriptionWhiteGoogleAndPartnerPrefab = value; }
    }

    public GameObject TalviRixPopupPrefab
    {
        get { return _talviRixPopupPrefab; }
        set { _talviRixPopupPrefab = value; }
    }

    public GameObject TalviRixPartyPopupPrefab
    {
        get { return _talviRixPartyPopupPrefab; }
        set { _talviRixPartyPopupPrefab = value; }
    }

    public GameObject TalviRixStoriesPopupPrefab
    {
        get { return _talviRixStoriesPopupPrefab; }
        set { _talviRixStoriesPopupPrefab = value; }
    }

    public GameObject VideoWagonDownloadTutorialPopupPrefab
    {
        get { return _videoWagonDownloadTutorialPopupPrefab; }
        set { _videoWagonDownloadTutorialPopupPrefab = value; }
    }

    public GameObject VideoWagonStreamingTutorialPopupPrefab
    {
        get { return _videoWagonStreamingTutorialPopupPrefab; }
        set { _videoWagonStreamingTutorialPopupPrefab = value; }
    }

    public GameObject CarrierSelectPopupBluePrefab
    {
        get { return _carrierSelectPopupBluePrefab; }
        set { _carrierSelectPopupBluePrefab = value; }
    }

    public GameObject PartnerWelcomePopupPrefab
    {
        get { return _partnerWelcomePopupPrefab; }
        set { _partnerWelcomePopupPrefab = value; }
    }

    public GameObject PartnerRestoreErrorPopupPrefab
    {
        get { return _partnerRestoreErrorPopupPrefab; }
        set { _partnerRestoreErrorPopupPrefab = value; }
    }

    public GameObject PlatformSubscriptionPopupPrefab
    {
        get { return _platformSubscriptionPopupPrefab; }
        set { _platformSubscriptionPopupPrefab = value; }
    }

    public GameObject ChristmasPlatformSubscriptionPopupPrefab
    {
        get { return _christmasPlatformSubscriptionPopupPrefab; }
        set { _christmasPlatformSubscriptionPopupPrefab = value; }
    }

    public GameObject ChurnPopupPrefab
	{
		get { return _churnPopupPrefab; }
		set { _churnPopupPrefab = value; }
	}

    public GameObject OrlandoPromotionAccountPopupPrefab
    {
        get { return _orlandoPromotionAccountPopupPrefab; }
        set { _orlandoPromotionAccountPopupPrefab = value; }
    }

    public GameObject OrlandoPromotionHotsitePopupPrefab
    {
        get { return _orlandoPromotionHotsitePopupPrefab; }
        set { _orlandoPromotionHotsitePopupPrefab = value; }
    }

    public GameObject OrlandoPromotionSubscriptionPopupPrefab
    {
        get { return _orlandoPromotionSubscriptionPopupPrefab; }
        set { _orlandoPromotionSubscriptionPopupPrefab = value; }
    }

	public GameObject ElvivoPopupPrefab
	{
		get { return _elvivoPopupPrefab; }
		set { _elvivoPopupPrefab = value; }
	}
    
    /// <summary>
    /// Looked up lazily: the first read searches with FindObjectOfType and caches the result,
    /// because Awake does not set it. It returns null when no active manager exists. Unity's
    /// overloaded == treats a destroyed object as null, so reading Instance after the cached
    /// manager is destroyed triggers a fresh search.
    /// </summary>
    public static WindowsManager Instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = (WindowsManager)FindObjectOfType(typeof(WindowsManager));
            }
            return _instance;
        }
    }

    //MonoBehaviour methods
    void Awake()
    {
        // Keeps the manager, its prefab references and its window list alive across scene loads.
        // The window list is created on the next line, so no popup may be shown and GetStackSize
        // may not be called before Awake has run.
        DontDestroyOnLoad(this);
        _windowsList = new List<WindowWrapper>();
    }

    /// <summary>
    /// Returns the most recently added blocking wrapper, or null when the list is empty. ShowPopup
    /// reads it before adding the new wrapper, so it is always the previous blocking window.
    /// </summary>
    private WindowWrapper GetStackTop()
    {
        WindowWrapper wrapper;

        if (GetStackSize() > 0)
        {
            wrapper = _windowsList[_windowsList.Count-1];

        }
        else
        {
            wrapper = null;
        }

        return wrapper;
    }

    /// <summary>
    /// Counts blocking popups only, since non-blocking ones never enter the list.
    /// </summary>
    public int GetStackSize()
    {
        return _windowsList.Count;
    }

    /// <summary>
    /// Non-blocking and scaled to the camera. The popup receives the message and onFinished; what
    /// triggers onFinished is decided inside DownloadingResourcesPopup.
    /// </summary>
    public void ShowDownloadResourcesPopup(string message, Action onFinished)
    {
        DownloadingResourcesPopup downloadPopup = ShowPopup(_downloadResoucesPopupPrefab.GetComponent<DownloadingResourcesPopup>(), false, false) as DownloadingResourcesPopup;
        if (downloadPopup != null)
        {
            downloadPopup.SetupPopup(message, onFinished);
        }
    }

    /// <summary>
    /// Uses the toast prefab without blocking, so the toast neither enters the stack nor blocks
    /// dragging. It gets empty button text, no callback and the false flag, then its timer is set
    /// to time unchanged.
    /// </summary>
    public void ShowToastPopup(string message, float time)
    {
        InformationPopup toast = ShowPopup(_toastPopupPrefab.GetComponent<InformationPopup>(), false, false) as InformationPopup;
        if (toast != null)
        {
            toast.SetupPopup(message, string.Empty, null, false);
            toast.SetTimer(time);
        }
    }

    /// <summary>
    /// Overload that keeps the popup non-blocking.
    /// </summary>
    public void ShowInformationPopup(string message, float time)
    {
        ShowInformationPopup(message, time, false);
        
    }

    /// <summary>
    /// Same setup as the toast but uses the information prefab. blockAll decides whether the popup
    /// joins the stack and blocks dragging.
    /// </summary>
    public void ShowInformationPopup(string message, float time, bool blockAll)
    {
        InformationPopup popup = ShowPopup(_informationPopupPrefab.GetComponent<InformationPopup>(), blockAll, false) as InformationPopup;
        if (popup != null)
        {
            popup.SetupPopup(message, string.Empty, null, false);
            popup.SetTimer(time);
        }
    }

    /// <summary>
    /// Differs from ShowInformationPopup only in passing callback and true as the last two
    /// SetupPopup arguments. What that flag enables is decided inside InformationPopup.
    /// </summary>
    public void ShowClickableInformationPopup(string message, float time, System.Action callback, bool blockAll)
    {
        InformationPopup popup = ShowPopup(_informationPopupPrefab.GetComponent<InformationPopup>(), blockAll, false) as InformationPopup;
        if (popup != null)
        {
            popup.SetupPopup(message, string.Empty, callback, true);
            popup.SetTimer(time);
        }
    }

    /// <summary>
    /// Always non-blocking. buttonText and callback go to SetupPopup with the last flag false, and
    /// the timer is still set.
    /// </summary>
    public void ShowInformationPopupWithButton(string message, string buttonText, System.Action callback, float time)
    {
        InformationPopup popup = ShowPopup(_informationPopupPrefab.GetComponent<InformationPopup>(), false, false) as InformationPopup;
        if (popup != null)
        {
            popup.SetupPopup(message, buttonText, callback, false);
            popup.SetTimer(time);
        }
    }

    /// <summary>
    /// Shown blocking with notAutoScale true, so the wrapper keeps scale one. After SetOrigin it
    /// logs an open event whose parameters record the origin plus the connection and subscription
    /// states as yes/no strings. For example, origin "menu" while offline and not subscribed gives
    /// origin=menu, online=no, subscriber=no.
    /// </summary>
    public void ShowElvivoPopup(string origin)
    {
        ElvivoPopup popup = ShowPopup(_elvivoPopupPrefab.GetComponent<ElvivoPopup>(), true, true) as ElvivoPopup;
        popup.SetOrigin(origin);
        
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("origin", origin);
		param.Add("online", (PlatformUtils.IsConnected() ? "yes" : "no"));
		param.Add("subscriber", (SubscriptionManager.Instance.Subscribed ? "yes" : "no"));
		AnalyticsManager.Instance.LogEvent("Elvivo Popup - Open", param, 3, true);
    }

    /// <summary>
    /// Chooses the prefab from action.Template and hands the same action to the chosen popup's
    /// SetupPopup. The Web template goes to the web view plugin instead and leaves popup null, so
    /// no SetupPopup runs here. Any template not listed falls through to the white prefab.
    /// </summary>
    public void ShowSubscriptionPopup(ShowSubscriptionPopupAction action)
    {
        ISubscriptionPopup popup = null;

        switch (action.Template)
        {
            case ShowSubscriptionPopupAction.SubscriptionPopupTemplate.Web:
                // The cast requires an action with the Web template to be a
                // ShowWebSubscriptionPopupAction; any other action type makes the cast throw
                // InvalidCastException.
                WebViewPlugin.ShowSubscriptionPopup((ShowWebSubscriptionPopupAction)action);
                break;
            case ShowSubscriptionPopupAction.SubscriptionPopupTemplate.CarrierHub:
                // The cases from here through WhiteGoogleAndPartner, and the default, are blocking
                // and scaled by the camera's orthographic size.
                popup = ShowPopup(_subscriptionPopupBlueCarrierHubPrefab.GetComponent<SubscriptionPopup>(), true, false) as SubscriptionPopup;
                break;
            case ShowSubscriptionPopupAction.SubscriptionPopupTemplate.Purple:
                popup = ShowPopup(_subscriptionPopupPurplePrefab.GetComponent<SubscriptionPopup>(), true, false) as SubscriptionPopup;
                break;
            case ShowSubscriptionPopupAction.SubscriptionPopupTemplate.Orange:
                popup = ShowPopup(_subscriptionPopupOrangePrefab.GetComponent<SubscriptionPopup>(), true, false) as SubscriptionPopup;
                break;
            case ShowSubscriptionPopupAction.SubscriptionPopupTemplate.OrangeGooglePlay:
                popup = ShowPopup(_subscriptionPopupOrangeGooglePlayPrefab.GetComponent<SubscriptionPopup>(), true, false) as SubscriptionPopup;
                break;
            case ShowSubscriptionPopupAction.SubscriptionPopupTemplate.OrangeGoogleAndPartner:
                popup = ShowPopup(_subscriptionPopupOrangeGoogleAndPartnerPrefab.GetComponent<SubscriptionPopup>(), true, false) as SubscriptionPopup;
                break;
            case ShowSubscriptionPopupAction.SubscriptionPopupTemplate.OrangeFortumo:
                popup = ShowPopup(_subscriptionPopupOrangeFortumoPrefab.GetComponent<SubscriptionPopup>(), true, false) as SubscriptionPopup;
                break;
            case ShowSubscriptionPopupAction.SubscriptionPopupTemplate.WhiteGoogleAndPartner:
            // The SymetixMX template reuses the white GoogleAndPartner prefab.
            case ShowSubscriptionPopupAction.SubscriptionPopupTemplate.SymetixMX:
				popup = ShowPopup(_subscriptionWhiteGoogleAndPartnerPrefab.GetComponent<SubscriptionPopup>(), true, false) as SubscriptionPopup;
                break;
            // The platform, Christmas, Churn and Orlando prefabs are shown with notAutoScale true,
            // so their wrapper keeps scale one. The promotion check only picks between the
            // Christmas and regular platform prefab.
            case ShowSubscriptionPopupAction.SubscriptionPopupTemplate.PlarformSubscription:
                if (ScenarioManager.Instance.IsChristmasPromotion())
                    popup = ShowPopup(_christmasPlatformSubscriptionPopupPrefab.GetComponent<SubscriptionPopup>(), true, true) as SubscriptionPopup;
                else
                    popup = ShowPopup(_platformSubscriptionPopupPrefab.GetComponent<SubscriptionPopup>(), true, true) as SubscriptionPopup;
                break;

            case ShowSubscriptionPopupAction.SubscriptionPopupTemplate.Churn:
                popup = ShowPopup(_churnPopupPrefab.GetComponent<SubscriptionPopup>(), true, true) as SubscriptionPopup;
                break;
            case ShowSubscriptionPopupAction.SubscriptionPopupTemplate.OrlandoPromotion:
                // This prefab carries SubscriptionPopupUGUI rather than SubscriptionPopup, and the
                // result is stored through ISubscriptionPopup so the shared SetupPopup call below
                // serves both kinds.
                popup = ShowPopup(_orlandoPromotionSubscriptionPopupPrefab.GetComponent<SubscriptionPopupUGUI>(), true, true) as SubscriptionPopupUGUI;
                break;
            default:
                popup = ShowPopup(_subscriptionPopupWhitePrefab.GetComponent<SubscriptionPopup>(), true, false) as SubscriptionPopup;
                break;
        }

        // Null when the template was Web, when ShowPopup found no WindowWrapper on the wrapper, or
        // when the `as` cast did not match.
        if (popup != null)
        {
            popup.SetupPopup(action);
        }
    }

    /// <summary>
    /// Overload that uses the Base popup size.
    /// </summary>
    public void ShowAlertPopup(string titleKey, string messageKey, string leftButtonTextKey, string rightButtonTextKey, System.Action leftAction, System.Action rightAction)
    {
        ShowAlertPopup(AlertPopup.PopupSize.Base, titleKey, messageKey, leftButtonTextKey, rightButtonTextKey, leftAction, rightAction);
    }

    /// <summary>
    /// All four strings are treated as localization keys and replaced by their looked-up text when
    /// LocationProvider has an instance; without one the keys themselves are shown. The popup is
    /// blocking, so it joins the stack.
    /// </summary>
    public void ShowAlertPopup(AlertPopup.PopupSize size, string titleKey, string messageKey, string leftButtonTextKey, string rightButtonTextKey, System.Action leftAction, System.Action rightAction)
    {
        AlertPopup popup = ShowPopup(_alertPopupPrefab.GetComponent<AlertPopup>(), true, false) as AlertPopup;

        if (popup != null)
        {
            if (LocationProvider.Instance != null)
            {
                titleKey = LocationProvider.Instance.GetString(titleKey);
                messageKey = LocationProvider.Instance.GetString(messageKey);
                leftButtonTextKey = LocationProvider.Instance.GetString(leftButtonTextKey);
                rightButtonTextKey = LocationProvider.Instance.GetString(rightButtonTextKey);
            }            
            popup.SetupPopup(size, titleKey, messageKey, leftButtonTextKey, rightButtonTextKey, leftAction, rightAction);
        }
    }

    /// <summary>
    /// The default "OK" button key is looked up like the other keys whenever LocationProvider
    /// exists. action defaults to null.
    /// </summary>
    public void ShowAlertPopupOneButton(string titleKey, string messageKey, string buttonTextKey = "OK", System.Action action = null)
    {
        AlertPopupOneButton popup = ShowPopup(_alertPopupOneButtonPrefab.GetComponent<AlertPopupOneButton>(), true, false) as AlertPopupOneButton;

        if (popup != null)
        {
            if (LocationProvider.Instance != null)
            {
                titleKey = LocationProvider.Instance.GetString(titleKey);
                messageKey = LocationProvider.Instance.GetString(messageKey);
                buttonTextKey = LocationProvider.Instance.GetString(buttonTextKey);
            }

            popup.SetupPopup(titleKey, messageKey, buttonTextKey, action);
        }
    }

    /// <summary>
    /// Uses the same prefab as ShowAlertPopupOneButton but sends the strings straight to SetupPopup
    /// without lookup. Callers must therefore pass final text, even though the parameters are named
    /// as keys.
    /// </summary>
    public void ShowAlertPopupOneButtonResolvedText(string titleKey, string messageKey, string buttonTextKey, System.Action action = null)
    {
        AlertPopupOneButton popup = ShowPopup(_alertPopupOneButtonPrefab.GetComponent<AlertPopupOneButton>(), true, false) as AlertPopupOneButton;

        if (popup != null)
        {
            popup.SetupPopup(titleKey, messageKey, buttonTextKey, action);
        }
    }

    /// <summary>
    /// Shows the title and message as given, with a literal "OK" button and no action.
    /// </summary>
    public void ShowAlertPopupOnButtonSimple(string title, string message)
    {
        AlertPopupOneButton popup = ShowPopup(_alertPopupOneButtonPrefab.GetComponent<AlertPopupOneButton>(), true, false) as AlertPopupOneButton;

        if (popup != null)
        {
            popup.SetupPopup(title, message, "OK", null);
        }
    }

    /// <summary>
    /// Both tutorial methods share VideoWagonTutorialPopup and differ only in prefab; both are
    /// blocking and scaled to the camera.
    /// </summary>
    public void ShowVideoWagonDownloadTutorialPopup()
    {
        VideoWagonTutorialPopup popup = ShowPopup(_videoWagonDownloadTutorialPopupPrefab.GetComponent<VideoWagonTutorialPopup>(), true, false) as VideoWagonTutorialPopup;

        if (popup != null)
        {
            popup.SetupPopup();
        }
    }

    public void ShowVideoWagonStreamingTutorialPopup()
    {
        VideoWagonTutorialPopup popup = ShowPopup(_videoWagonStreamingTutorialPopupPrefab.GetComponent<VideoWagonTutorialPopup>(), true, false) as VideoWagonTutorialPopup;

        if (popup != null)
        {
            popup.SetupPopup();
        }
    }

    /// <summary>
    /// Converts the current language code through Language.FromString and Language.GetLanguage,
    /// abbreviates it and stores it in the static TalviRixSettings.language before the menu is
    /// created. It then gives the new menu a fresh TalviRixAnalytics object. The menu is blocking
    /// and unscaled.
    /// </summary>
    public void ShowTalviRixPopup()
    {
        string language = Language.GetLanguage(Language.FromString(LocationProvider.Instance.CurrentLanguage));
        TalviRixSettings.language = TalviRixSettings.AbreviateLanguage(language);
        TalviRixMenu popup = ShowPopup(_talviRixPopupPrefab.GetComponent<TalviRixMenu>(), true, true) as TalviRixMenu;
        popup.Analytics = new TalviRixAnalytics();
    }

    /// <summary>
    /// The Party and Stories popups share TalviRixAppPopup and the same four setup values; only the
    /// prefab differs.
    /// </summary>
    public void ShowTalviRixPartyPopup(string bundleId, string applicationId, string applicationUrlScheme, string storeId)
    {
        TalviRixAppPopup popup = ShowPopup(_talviRixPartyPopupPrefab.GetComponent<TalviRixAppPopup>(), true, false) as TalviRixAppPopup;

        if (popup != null)
        {
            popup.SetupPopup(bundleId, applicationId, applicationUrlScheme, storeId);
        }
    }

    public void ShowTalviRixStoriesPopup(string bundleId, string applicationId, string applicationUrlScheme, string storeId)
    {
        TalviRixAppPopup popup = ShowPopup(_talviRixStoriesPopupPrefab.GetComponent<TalviRixAppPopup>(), true, false) as TalviRixAppPopup;

        if (popup != null)
        {
            popup.SetupPopup(bundleId, applicationId, applicationUrlScheme, storeId);
        }
    }

    /// <summary>
    /// Creates the loading popup only when none is tracked, so repeated calls while one is up do
    /// nothing. Show is called on the new popup right after creation.
    /// </summary>
    public void ShowLoadingPopup()
    {
        if (_loadingPopupInstance == null)
        {
            _loadingPopupInstance = ShowPopup(_loadingPopupPrefab.GetComponent<LoadingPopup>(), true, false) as LoadingPopup;
            if (_loadingPopupInstance != null)
            {
                _loadingPopupInstance.Show();
            }
        }
    }

    /// <summary>
    /// Hides the tracked loading popup and forgets it, so the next ShowLoadingPopup creates a new
    /// one. A call with nothing tracked does nothing.
    /// </summary>
    public void HideLoadingPopup()
    {
        if (_loadingPopupInstance != null)
        {
            _loadingPopupInstance.Hide();
            _loadingPopupInstance = null;
        }
    }

    /// <summary>
    /// Uses the alternate settings prefab when IsCountry("FR") is true. On success it sets the
    /// analytics popup type to "Settings" before starting the fade-in. The handle is overwritten on
    /// each call, so HideSettingsScreen reaches only the most recent screen.
    /// </summary>
    public void ShowSettingsScreen()
    {
        if (LocationProvider.Instance.IsCountry("FR"))
        {
            _settingsScreenInstance = ShowPopup(_fortumoFRSettingsScreenPrefab.GetComponent<SettingsScreen>(), true, false) as SettingsScreen;
        }
        else
        {
            _settingsScreenInstance = ShowPopup(_settingsScreenPrefab.GetComponent<SettingsScreen>(), true, false) as SettingsScreen;
        }

        if (_settingsScreenInstance != null)
        {
            AnalyticsManager.Instance.SubscriptionPopupType = "Settings";
			_settingsScreenInstance.ChangeState(SettingsScreen.ScreenState.FadeIn);
        }
    }

    /// <summary>
    /// Drops the handle right after requesting the fade-out, so further Hide calls do nothing until
    /// the screen is shown again.
    /// </summary>
    public void HideSettingsScreen()
    {
        if (_settingsScreenInstance != null)
        {
			_settingsScreenInstance.ChangeState(SettingsScreen.ScreenState.FadeOut);
			_settingsScreenInstance = null;
        }
    }

    /// <summary>
    /// Passes null to SetupPopup, then starts the fade-in.
    /// </summary>
    public void ShowFeedBackHelpSupportSelectionScreen()
    {
        OpinionHelpSupportPopup opinionHelpSupportPopup = ShowPopup(_opinionHelpSupportSelectionScreen.GetComponent<OpinionHelpSupportPopup>(), true, false) as OpinionHelpSupportPopup;

        if (opinionHelpSupportPopup != null)
        {
            opinionHelpSupportPopup.SetupPopup(null);
            opinionHelpSupportPopup.ChangeState(OpinionHelpSupportPopup.ScreenState.FadeIn);
        }
    }

    /// <summary>
    /// Fades the screen in after creation. No handle is kept, so no method in this class can hide
    /// it later.
    /// </summary>
    public void ShowFeedbackScreen()
    {
        FeedbackScreen feedback = ShowPopup(_feedbackScreenPrefab.GetComponent<FeedbackScreen>(), true, false) as FeedbackScreen;
        if (feedback != null)
        {
			feedback.ChangeState(FeedbackScreen.ScreenState.FadeIn);
        }
    }

    /// <summary>
    /// Same handle pattern as the settings screen: the handle is stored on show, then faded out and
    /// cleared on hide.
    /// </summary>
    public void ShowPromocodeScreen()
    {
        _promocodeScreenInstance = ShowPopup(_promocodeScreenPrefab.GetComponent<PromocodeScreen>(), true, false) as PromocodeScreen;
        if (_promocodeScreenInstance != null)
        {
            _promocodeScreenInstance.ChangeState(PromocodeScreen.ScreenState.FadeIn);
        }
    }

    public void HidePromocodeScreen()
    {
        if (_promocodeScreenInstance != null)
        {
            _promocodeScreenInstance.ChangeState(PromocodeScreen.ScreenState.FadeOut);
            _promocodeScreenInstance = null;
        }
    }

    /// <summary>
    /// Stores the handle and calls Load on the new screen right away.
    /// </summary>
    public void ShowLoadNewDataScreen()
    {
        _loadNewDataScreenInstance = ShowPopup(_loadNewDataScreenPrefab.GetComponent<LoadNewDataScreen>(), true, false) as LoadNewDataScreen;
        if (_loadNewDataScreenInstance != null)
        {
            _loadNewDataScreenInstance.Load();
        }
    }

    /// <summary>
    /// True while a handle is held. Unity's == also reports a destroyed screen as null, so this
    /// becomes false once the screen object is destroyed.
    /// </summary>
    public bool IsShowingLoadNewDataScreen()
    {
        return (_loadNewDataScreenInstance != null);
    }

    /// <summary>
    /// Returns the popup so the caller can hold on to it; onClose is handed to its Show.
    /// </summary>
    public FullScreenWaitPopup ShowFullScreenWaitPopup(Action onClose)
    {
        FullScreenWaitPopup fullScreenWaitPopup = ShowPopup(_fullScreenWaitPopupPrefab.GetComponent<FullScreenWaitPopup>(), true, false) as FullScreenWaitPopup;
        if (fullScreenWaitPopup != null)
        {
            fullScreenWaitPopup.Show(onClose);
        }

        return fullScreenWaitPopup;
    }

    /// <summary>
    /// Both legal text methods use the same prefab. This one passes agree and disagree callbacks,
    /// while the information variant calls the parameterless SetupPopup.
    /// </summary>
    public void ShowLegalTextConfirmationPopup(Action agreeCallback, Action disagreeCallback)
    {
        LegalTextPopup legalTextPopup = ShowPopup(_legalTextPopupPrefab.GetComponent<LegalTextPopup>(), true, false) as LegalTextPopup;
        if (legalTextPopup != null)
        {
            legalTextPopup.SetupPopup(agreeCallback, disagreeCallback);
        }
    }

    public void ShowLegalTextInformationPopup()
    {
        LegalTextPopup legalTextPopup = ShowPopup(_legalTextPopupPrefab.GetComponent<LegalTextPopup>(), true, false) as LegalTextPopup;
        if (legalTextPopup != null)
        {
            legalTextPopup.SetupPopup();
        }
    }

    /// <summary>
    /// Passes both callbacks and the data-use location to the popup unchanged.
    /// </summary>
    public void ShowDataUseTextPopup(Action agreeCallback, Action disagreeCallback, DataUseHelper.DataUseLocation location)
    {
        DataUseTextPopup popup = ShowPopup(_dataUseTextPopupPrefab.GetComponent<DataUseTextPopup>(), true, false) as DataUseTextPopup;
        if (popup != null)
        {
            popup.SetupPopup(agreeCallback, disagreeCallback, location);
        }
    }

    /// <summary>
    /// The Orange flow template picks the orange prefab, which takes no footNote. Every other
    /// template falls to the blue prefab, which receives footNote (empty by default).
    /// </summary>
    public CarrierBillingPhoneInputPopup CreateCarrierBillingPhoneInputPopup(string ddd, string phone, List<string> dddNineDigits, bool submitImmediately, Action<string, string> submitButtonCallback, Action closeCallback, SubscriptionAction.SubscriptionPopupFlowTemplate flowTemplate, string footNote = "")
    {
        if (flowTemplate == SubscriptionAction.SubscriptionPopupFlowTemplate.Orange)
        {
            return CreateCarrierBillingPhoneInputOrangePopup(ddd, phone, dddNineDigits, submitImmediately, submitButtonCallback, closeCallback);
        }
        return CreateCarrierBillingPhoneInputBluePopup(ddd, phone, dddNineDigits, submitImmediately, submitButtonCallback, closeCallback, footNote);
    }

    private CarrierBillingPhoneInputBluePopup CreateCarrierBillingPhoneInputBluePopup(string ddd, string phone, List<string> dddNineDigits, bool submitImmediately, Action<string, string> submitButtonCallback, Action closeCallback, string footNote)
    {
        CarrierBillingPhoneInputBluePopup popup = ShowPopup(_carrierBillingPhoneInputBluePopupPrefab.GetComponent<CarrierBillingPhoneInputBluePopup>(), true, false) as CarrierBillingPhoneInputBluePopup;
        if (popup != null)
        {
            popup.SetupPopup(ddd, phone, dddNineDigits, submitImmediately, submitButtonCallback, closeCallback, footNote);
        }

        return popup;
    }

    private CarrierBillingPhoneInputOrangePopup CreateCarrierBillingPhoneInputOrangePopup(string ddd, string phone, List<string> dddNineDigits, bool submitImmediately, Action<string, string> submitButtonCallback, Action closeCallback)
    {
        CarrierBillingPhoneInputOrangePopup popup = ShowPopup(_carrierBillingPhoneInputOrangePopupPrefab.GetComponent<CarrierBillingPhoneInputOrangePopup>(), true, false) as CarrierBillingPhoneInputOrangePopup;
        if (popup != null)
        {
            popup.SetupPopup(ddd, phone, dddNineDigits, submitImmediately, submitButtonCallback, closeCallback);
        }

        return popup;
    }

    /// <summary>
    /// Only an orange restore variant exists, so there is no template choice; all parameters are
    /// passed to it unchanged.
    /// </summary>
    public CarrierBillingRestorePhoneInputOrangePopup CreatePartnerRestorePhoneInputOrangePopup(int dddLength, string ddd, int phoneLength, string phone, List<string> dddNineDigits, string linkText, string linkUrl, Action<string, string> submitButtonCallback, Action closeCallback, bool isRestore, string footNote)
    {
        CarrierBillingRestorePhoneInputOrangePopup popup = ShowPopup(_carrierBillingRestorePhoneInputOrangePopupPrefab.GetComponent<CarrierBillingRestorePhoneInputOrangePopup>(), true, false) as CarrierBillingRestorePhoneInputOrangePopup;
        if (popup != null)
        {
            popup.SetupPopup(dddLength, ddd, phoneLength, phone, dddNineDigits, linkText, linkUrl, submitButtonCallback, closeCallback, isRestore, footNote);
        }

        return popup;
    }

    /// <summary>
    /// The Orange flow gets the orange popup with carrierId and the not-received callback. Any
    /// other template gets the blue popup with the correct-phone and resend callbacks and
    /// isRestore. Each branch passes on only the values its popup's SetupPopup takes.
    /// </summary>
    public CarrierBillingPinInputPopup CreateCarrierBillingPinInputPopup(string ddd, string phone, string carrierId, Action<string> submitCallback, Action<string, string> pinCodeNotReceivedCallback, Action<string, string> correctPhoneCallback, Action<string, string> resendPinCallback, Action closeCallback, bool isRestore, SubscriptionAction.SubscriptionPopupFlowTemplate flowTemplate)
    {
        if (flowTemplate == SubscriptionAction.SubscriptionPopupFlowTemplate.Orange)
        {
            return CreateCarrierBillingPinInputOrangePopup(ddd, phone, carrierId, submitCallback, pinCodeNotReceivedCallback, closeCallback);
        }
        return CreateCarrierBillingPinInputBluePopup(ddd, phone, submitCallback, correctPhoneCallback, resendPinCallback, closeCallback, isRestore);
    }

    private CarrierBillingPinInputBluePopup CreateCarrierBillingPinInputBluePopup(string ddd, string phone, Action<string> submitCallback, Action<string, string> correctPhoneCallback, Action<string, string> resendPinCallback, Action closeCallback, bool isRestore)
    {
        CarrierBillingPinInputBluePopup popup = ShowPopup(_carrierBillingPinInputBluePopupPrefab.GetComponent<CarrierBillingPinInputBluePopup>(), true, false) as CarrierBillingPinInputBluePopup;
        if (popup != null)
        {
            popup.SetupPopup(ddd, phone, submitCallback, correctPhoneCallback, resendPinCallback, closeCallback, isRestore);
        }

        return popup;
    }

    /// <summary>
    /// hideBanners keeps its default false when this is reached through
    /// CreateCarrierBillingPinInputPopup.
    /// </summary>
    private CarrierBillingPinInputOrangePopup CreateCarrierBillingPinInputOrangePopup(string ddd, string phone, string carrierId, Action<string> submitCallback, Action<string, string> pinCodeNotReceivedCallback, Action closeCallback, bool hideBanners = false)
    {
        CarrierBillingPinInputOrangePopup popup = ShowPopup(_carrierBillingPinInputOrangePopupPrefab.GetComponent<CarrierBillingPinInputOrangePopup>(), true, false) as CarrierBillingPinInputOrangePopup;
        if (popup != null)
        {
            popup.SetupPopup(ddd, phone, carrierId, submitCallback, pinCodeNotReceivedCallback, closeCallback, hideBanners);
        }

        return popup;
    }

    /// <summary>
    /// No flow template choice here: only the orange prefab exists for this popup. hideBanners
    /// defaults to false.
    /// </summary>
    public CarrierBillingPinNotReceivedOrangePopup CreateCarrierBillingPinNotReceivedPopup(string ddd, string phone, Action<string, string> resendPinCodeCallback, Action<string, string> correctPhoneCallback, Action closeCallback, bool hideBanners = false)
    {
        CarrierBillingPinNotReceivedOrangePopup popup = ShowPopup(_carrierBillingPinNotReceivedOrangePopup.GetComponent<CarrierBillingPinNotReceivedOrangePopup>(), true, false) as CarrierBillingPinNotReceivedOrangePopup;
        if (popup != null)
        {
            popup.SetupPopup(ddd, phone, resendPinCodeCallback, correctPhoneCallback, closeCallback, hideBanners);
        }

        return popup;
    }

    /// <summary>
    /// The Orange template picks the orange success prefab and any other template the blue one;
    /// both get isRestore and the optional close callback. Returns the popup, or null when
    /// ShowPopup returned none.
    /// </summary>
    public CarrierBillingSuccessPopup ShowCarrierBillingSuccessPopup(SubscriptionAction.SubscriptionPopupFlowTemplate flowTemplate, bool isRestore, Action closeCallback = null)
    {
        CarrierBillingSuccessPopup popup = null;

        if (flowTemplate == SubscriptionAction.SubscriptionPopupFlowTemplate.Orange)
        {
            popup = ShowPopup(_carrierBillingSuccessOrangePopupPrefab.GetComponent<CarrierBillingSuccessPopup>(), true, false) as CarrierBillingSuccessPopup;
            if (popup != null)
            {
                popup.SetupPopup(isRestore,closeCallback);
            }
        }
        else
        {
            popup = ShowPopup(_carrierBillingSuccessBluePopupPrefab.GetComponent<CarrierBillingSuccessPopup>(), true, false) as CarrierBillingSuccessPopup;
            if (popup != null)
            {
                popup.SetupPopup(isRestore, closeCallback);
            }
        }

        return popup;
    }

    /// <summary>
    /// Single blue prefab; the optional close callback is passed on and the popup returned.
    /// </summary>
    public GiftcardSuccessPopup ShowGiftcardSuccessPopup(System.Action closeCallback = null)
    {
        GiftcardSuccessPopup popup = null;
        popup = ShowPopup(_giftcardSuccessBluePopupPrefab.GetComponent<GiftcardSuccessPopup>(), true, false) as GiftcardSuccessPopup;
        if (popup != null)
        {
            popup.SetupPopup(closeCallback);
        }
        
        return popup;
    }

    /// <summary>
    /// Orange picks the orange waiting prefab and anything else the blue one. Both private creators
    /// set up title and message and return the popup to the caller.
    /// </summary>
    public WaitingPopup CreateWaitingPopup(string title, string message, SubscriptionAction.SubscriptionPopupFlowTemplate flowTemplate)
    {
        if (flowTemplate == SubscriptionAction.SubscriptionPopupFlowTemplate.Orange)
        {
            return CreateWaitingOrangePopup(title, message);
        }
        return CreateWaitingBluePopup(title, message);
    }

    private WaitingPopup CreateWaitingBluePopup(string title, string message)
    {
        WaitingPopup popup = ShowPopup(_waitingBluePopupPrefab.GetComponent<WaitingPopup>(), true, false) as WaitingPopup;
        if (popup != null)
        {
            popup.SetupPopup(title, message);
        }

        return popup;
    }

    private WaitingPopup CreateWaitingOrangePopup(string title, string message)
    {
        WaitingPopup popup = ShowPopup(_waitingOrangePopupPrefab.GetComponent<WaitingPopup>(), true, false) as WaitingPopup;
        if (popup != null)
        {
            popup.SetupPopup(title, message);
        }

        return popup;
    }

    /// <summary>
    /// Overload that takes only a flow template. It picks the orange or blue one-button
    /// subscription alert and calls that popup's parameterless SetupPopup.
    /// </summary>
    public void ShowAlertPopupOneButton(SubscriptionAction.SubscriptionPopupFlowTemplate flowTemplate)
    {
        SubscriptionAlertPopupOneButton popup = null;

        if (flowTemplate == SubscriptionAction.SubscriptionPopupFlowTemplate.Orange)
        {
            popup = ShowPopup(_orangeAlertPopupOneButtonPrefab.GetComponent<SubscriptionAlertPopupOneButton>(), true, false) as SubscriptionAlertPopupOneButton;
        }
        else
        {
            popup = ShowPopup(_blueAlertPopupOneButtonPrefab.GetComponent<SubscriptionAlertPopupOneButton>(), true, false) as SubscriptionAlertPopupOneButton;
        }

        if (popup != null)
        {
            popup.SetupPopup();
        }
    }

	/// <summary>
	/// The free-minutes and free-days popups all follow one pattern: blocking, scaled to the
	/// camera, with the counts passed straight to SetupPopup.
	/// </summary>
	public void ShowWonFreeMinutesPopup(int freeMinutes)
	{
		FreeMinutesPopup popup = null;
		popup = ShowPopup(_freeMinutesPopupPrefab.GetComponent<FreeMinutesPopup>(), true, false) as FreeMinutesPopup;
		if (popup != null)
		{
			popup.SetupPopup(freeMinutes);
		}
	}

	public void ShowFreeMinutesOverPopup(int freeMinutes, int freeDaysRewarded)
	{
		FreeMinutesOverPopup popup = null;
		popup = ShowPopup(_freeMinutesOverPopupPrefab.GetComponent<FreeMinutesOverPopup>(), true, false) as FreeMinutesOverPopup;
		if (popup != null)
		{
			popup.SetupPopup(freeMinutes, freeDaysRewarded);
		}
	}

	public void ShowFreeDaysWonPopup(int freeDays)
	{
        FreeDaysWonPopup popup = null;
		popup = ShowPopup(_freeDaysWonPopupPrefab.GetComponent<FreeDaysWonPopup>(), true, false) as FreeDaysWonPopup;
		if (popup != null)
		{
			popup.SetupPopup(freeDays);
		}
	}

    /// <summary>
    /// name defaults to an empty string when not given, and is passed on with isInstall and days.
    /// </summary>
    public void ShowReferralFreeDaysSuccessPopup(bool isInstall, int days, string name = "")
    {
        ReferralFreeDaysSuccessPopup popup = null;
        popup = ShowPopup(_referralFreeDaysSuccessPopupPrefab.GetComponent<ReferralFreeDaysSuccessPopup>(), true, false) as ReferralFreeDaysSuccessPopup;
        if (popup != null)
        {
            popup.SetupPopup(isInstall, days, name);
        }
    }

    /// <summary>
    /// The Orange template selects the orange opt-in prefab and anything else the blue one; title,
    /// message and both actions go to SetupPopup.
    /// </summary>
    public void ShowOptInPopup(string title, string message, System.Action yesAction, System.Action noAction, SubscriptionAction.SubscriptionPopupFlowTemplate flowTemplate)
    {
        OptInPopup popup = null;

        if (flowTemplate == SubscriptionAction.SubscriptionPopupFlowTemplate.Orange)
        {
            popup = ShowPopup(_optInOrangePopupPrefab.GetComponent<OptInPopup>(), true, false) as OptInPopup;
        }
        else
        {
            popup = ShowPopup(_optInBluePopupPrefab.GetComponent<OptInPopup>(), true, false) as OptInPopup;
        }

        if (popup != null)
        {
            popup.SetupPopup(title, message, yesAction, noAction);
        }
    }

    /// <summary>
    /// okButtonKey defaults to "OK" and is passed on without lookup here; any translation happens
    /// inside BlueAlertPopup.
    /// </summary>
    public void ShowBlueAlert(string title, string message, System.Action continueAction, string okButtonKey = "OK")
    {
        BlueAlertPopup popup = ShowPopup(_blueAlertPopupPrefab.GetComponent<BlueAlertPopup>(), true, false) as BlueAlertPopup;

        if (popup != null)
        {
            popup.SetupPopup(title, message, continueAction, okButtonKey);
        }
    }

    /// <summary>
    /// The two overloads share one prefab. This one adds explicit button text, while the other uses
    /// SetupPopup's three-argument form.
    /// </summary>
    public void ShowMessagePopup(string title, string message, string buttonText, System.Action okAction)
    {
        MessagePopup popup = ShowPopup(_messagePopupPrefab.GetComponent<MessagePopup>(), true, false) as MessagePopup;
        if (popup != null)
        {
            popup.SetupPopup(title, message, buttonText, okAction);
        }
    }

    public void ShowMessagePopup(string title, string message, System.Action okAction)
    {
        MessagePopup popup = ShowPopup(_messagePopupPrefab.GetComponent<MessagePopup>(), true, false) as MessagePopup;
        if (popup != null)
        {
            popup.SetupPopup(title, message, okAction);
        }
    }

    /// <summary>
    /// Picks the orange or blue confirmation by flow template; the title, message key and yes
    /// action go to SetupPopup as given.
    /// </summary>
    public void ShowSubscriptionConfirmation(string title, string messageKey, Action yesAction, SubscriptionAction.SubscriptionPopupFlowTemplate flowTemplate)
    {
        SubscriptionConfirmationPopup popup = null;

        if (flowTemplate == SubscriptionAction.SubscriptionPopupFlowTemplate.Orange)
        {
            popup = ShowPopup(_subscriptionConfirmationOrangePopup.GetComponent<SubscriptionConfirmationPopup>(), true, false) as SubscriptionConfirmationPopup;
        }
        else
        {
            popup = ShowPopup(_subscriptionConfirmationBluePopup.GetComponent<SubscriptionConfirmationPopup>(), true, false) as SubscriptionConfirmationPopup;
        }

        if (popup != null)
        {
            popup.SetupPopup(title, messageKey, yesAction);
        }
    }

    /// <summary>
    /// With the gate disabled, no popup is created and onSuccessCallback fires immediately through
    /// Extensions.Fire. Otherwise the blocking gate popup receives the callback.
    /// </summary>
    public void ShowParentalGateOrangePopup(Action onSuccessCallback)
    {
        if (_disableParentalGate)
        {
            Extensions.Fire(onSuccessCallback);
        }
        else
        {
            ParentalGateOrangePopup popup = null;
            popup = ShowPopup(_parentalGateOrangePopupPrefab.GetComponent<ParentalGateOrangePopup>(), true, false) as ParentalGateOrangePopup;
            if (popup != null)
            {
                popup.SetupPopup(onSuccessCallback);
            }
        }
    }

    /// <summary>
    /// Reuses CarrierBillingSuccessPopup with its own prefab and isRestore fixed to false.
    /// </summary>
    public CarrierBillingSuccessPopup ShowFortumoFRSuccessPopup(Action closeCallback = null)
    {
        CarrierBillingSuccessPopup popup = null;
        popup = ShowPopup(_fortumoFRSuccessBluePopupPrefab.GetComponent<CarrierBillingSuccessPopup>(), true, false) as CarrierBillingSuccessPopup;
        if (popup != null)
        {
            popup.SetupPopup(false, closeCallback);
        }
        
        return popup;
    }

    /// <summary>
    /// The two info methods reuse LegalTextPopup with their own prefabs and the parameterless
    /// setup.
    /// </summary>
    public void ShowFortumoFRInfoServicePopup()
    {
        LegalTextPopup infoPopup = ShowPopup(_fortumoFRInfoServicePrefab.GetComponent<LegalTextPopup>(), true, false) as LegalTextPopup;
        if (infoPopup != null)
        {
            infoPopup.SetupPopup();
        }
    }

    public void ShowFortumoFrCancelInfoPopup()
    {
        LegalTextPopup cancelInfoPopup = ShowPopup(_fortumoFRCancelInfoPrefab.GetComponent<LegalTextPopup>(), true, false) as LegalTextPopup;

        if (cancelInfoPopup != null)
        {
            cancelInfoPopup.SetupPopup();
        }
    }

    /// <summary>
    /// All three strings and the optional callback go to SetupPopup, and the popup is returned.
    /// </summary>
    public GenericSuccessBluePopup ShowGenericSuccessBluePopup(string titleText, string messageText, string okButtonText, System.Action closeCallback = null)
    {
        GenericSuccessBluePopup popup = ShowPopup(_genericSuccessBluePopupPrefab.GetComponent<GenericSuccessBluePopup>(), true, false) as GenericSuccessBluePopup;
        if (popup != null)
        {
            popup.SetupPopup(titleText, messageText, okButtonText, closeCallback);
        }

        return popup;
    }

    /// <summary>
    /// Creates no popup here; the account flow is started by LoginManager.
    /// </summary>
    public void ShowPlaykidsAccountPopup()
    {
        LoginManager.Instance.StartAccountFlowFromSettings();
    }

    /// <summary>
    /// The language chooser is set up without arguments.
    /// </summary>
    public void ShowLanguagePopup()
    {
        LanguageBluePopup popup = ShowPopup(_languageBluePopupPrefab.GetComponent<LanguageBluePopup>(), true, false) as LanguageBluePopup;
        if (popup != null)
        {
            popup.SetupPopup();
        }
    }

    /// <summary>
    /// email and password default to null and are passed on unchanged; the sign-in and
    /// create-account methods share this shape.
    /// </summary>
    public SignInBluePopup ShowSignInBluePopup(string email = null, string password = null)
    {
        SignInBluePopup popup = ShowPopup(_signInBluePopupPrefab.GetComponent<SignInBluePopup>(), true, false) as SignInBluePopup;
        if (popup != null)
        {
            popup.SetupPopup(email, password);
        }

        return popup;
    }

    public CreateAccountBluePopup ShowCreateAccountBluePopup(string email = null, string password = null)
    {
        CreateAccountBluePopup popup = ShowPopup(_createAccountBluePopupPrefab.GetComponent<CreateAccountBluePopup>(), true, false) as CreateAccountBluePopup;
        if (popup != null)
        {
            popup.SetupPopup(email, password);
        }

        return popup;
    }

    public AccountSettingsBluePopup ShowAccountSettingsBluePopup(Action<string, string> submitCallback, Action closeCallback)
    {
        AccountSettingsBluePopup popup = ShowPopup(_accountSettingsPopupPrefab.GetComponent<AccountSettingsBluePopup>(), true, false) as AccountSettingsBluePopup;
        if (popup != null)
        {
            popup.SetupPopup(string.Empty, string.Empty);
        }

        return popup;
    }


    /// <summary>
    /// Marks the pause reason, collects the content location, scenario id, subscription type,
    /// scenario file path and free-days expiry as strings, and sets DontReturnToWorld. It then
    /// calls openSecretScreen on the current activity with those values, the storage label and the
    /// simulation flag, seven arguments in all. It needs the Android player's UnityPlayer class.
    /// </summary>
    public void ShowSecretScreen()
    {
        SceneManager.Instance.PauseReason = SceneManager.PauseStatus.SecretStreen;
        
        // The using block disposes the Java class handle when the block ends.
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            string contentLocation = LocationProvider.Instance.CurrentContentLocation.LocationCode;
            string currentScenario = ScenarioManager.Instance.GetCurrentScenarioId().ToString();
            string subscriptionType = SubscriptionManager.Instance.CurrentSubscriptionType.ToString();
            string currentScenarioFilePath = ScenarioManager.Instance.GetCurrentScenarioFilePath();
            string freeDaysExpirationDate = SubscriptionManager.GetFreeDaysExpirationDate().ToString();

            // The storage label is "Internal" unless the external SD card is in use. In that case
            // it is the external data path cut at the app-data marker, keeping only the part
            // before it: for example, "/storage/card" followed by the marker gives
            // "/storage/card".
            String sdcardMounted = "Internal";
            if (StoragePlugin.IsUsingExternalSDCard())
            {
                int index = StoragePlugin.ExternalDataPath.IndexOf("/Android/data/com.syvelix.playkids/files");
                sdcardMounted = StoragePlugin.ExternalDataPath.Remove(index);
            }
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            SceneManager.Instance.DontReturnToWorld = true;
            activity.Call("openSecretScreen", contentLocation, currentScenario, subscriptionType, currentScenarioFilePath, freeDaysExpirationDate, sdcardMounted, SubscriptionManager.Instance.IsNonSubscriberSimulationEnabled());
        }
    }

    public ReferralFreeDaysPopup ShowReferralFreeDaysPopup()
    {
        ReferralFreeDaysPopup popup = ShowPopup(_referralFreeDaysPopupPrefab.GetComponent<ReferralFreeDaysPopup>(), true, false) as ReferralFreeDaysPopup;
        if (popup != null)
        {
            popup.SetupPopup();
        }

        return popup;
    }

    /// <summary>
    /// Picks the restore popup by country: when IsCountry("MX") is true it uses the dedicated
    /// prefab and component, and for every other country the orange partner one. Both get the
    /// parameterless SetupPopup.
    /// </summary>
    public RestoreSubscriptionPopupOrangePartners ShowRestoreSubscriptionPartnerPopup()
    {
        if (LocationProvider.Instance.IsCountry("MX"))
        {
            RestoreSubscriptionPopupSymetix popup = ShowPopup(_restoreSubscriptionPopupSymetixPrefab.GetComponent<RestoreSubscriptionPopupSymetix>(), true, false) as RestoreSubscriptionPopupSymetix;
            if (popup != null)
            {
                popup.SetupPopup();
            }
        }
        else
        {
            RestoreSubscriptionPopupOrangePartners popup = ShowPopup(_restoreSubscriptionPopupOrangePartnerPrefab.GetComponent<RestoreSubscriptionPopupOrangePartners>(), true, false) as RestoreSubscriptionPopupOrangePartners;
            if (popup != null)
            {
                popup.SetupPopup();
            }
        }

        return (null);
    }

    /// <summary>
    /// proceedAction, closeAction and the carrier data array go to the popup unchanged.
    /// </summary>
    public void ShowCarrierSelectBluePopup(Action<string, string> proceedAction, Action closeAction, Syvelix.BravaVo.CarrierSubscriptionData[] carrierData)
    {
        CarrierSelectPopupBlue popup = ShowPopup(_carrierSelectPopupBluePrefab.GetComponent<CarrierSelectPopupBlue>(), true, false) as CarrierSelectPopupBlue;
        if (popup != null)
        {
            popup.SetupPopup(proceedAction, closeAction, carrierData);
        }
    }

    /// <summary>
    /// The welcome popup is set up with no arguments.
    /// </summary>
    public void ShowPartnerWelcomePopup()
    {
        PartnerWelcomePopup popup = ShowPopup(_partnerWelcomePopupPrefab.GetComponent<PartnerWelcomePopup>(), true, false) as PartnerWelcomePopup;
        if (popup != null)
        {
            popup.SetupPopup();
        }
    }

    /// <summary>
    /// The sku is passed to the error popup's setup.
    /// </summary>
    public void ShowPartnerRestoreErrorPopup(string sku)
    {
        PartnerRestoreErrorPopup popup = ShowPopup(_partnerRestoreErrorPopupPrefab.GetComponent<PartnerRestoreErrorPopup>(), true, false) as PartnerRestoreErrorPopup;
        if (popup != null)
        {
            popup.SetupPopup(sku);
        }
    }

    /// <summary>
    /// Both promotion popups are blocking and unscaled. Only the hotsite one receives a setup call,
    /// with the parental-gate flag.
    /// </summary>
    public void ShowOrlandoHotsitePromotionPopup(bool canShowParentalGate)
    {
        OrlandoPromotionPopup popup = ShowPopup(_orlandoPromotionHotsitePopupPrefab.GetComponent<OrlandoPromotionPopup>(), true, true) as OrlandoPromotionPopup;
        if (popup != null)
        {
            popup.SetupPopup(canShowParentalGate);
        }
    }

    public void ShowOrlandoAccountPromotionPopup()
    {
        ShowPopup(_orlandoPromotionAccountPopupPrefab.GetComponent<OrlandoPromotionPopup>(), true, true);
    }

    /// <summary>
    /// Central builder behind the Show methods. It lowers background volume, instantiates a
    /// wrapper, scales and places it, instantiates the popup under the wrapper's WindowHolder and
    /// opens it. blockAll true keeps the wrapper's collider, pushes the wrapper on the stack, turns
    /// on both drag blocks and gives the popup ClosePopup as its close callback. blockAll false
    /// disables the collider and opens the popup with a null callback. Returns the popup's
    /// AbstractPopup, or null when the wrapper has no WindowWrapper.
    /// </summary>
    public AbstractPopup ShowPopup(AbstractPopup popupPrefab, bool blockAll, bool notAutoScale = false)
    {
        // Volume is lowered for every popup, blocking or not, with 0.2f as the argument;
        // ClosePopup calls the increase with 1.0f.
        AudioManager.Instance.DecreaseBackgroundVolumeWithFade(0.2f);

        GameObject wrapperObj = (GameObject) Instantiate(_windowWrapperPrefab.gameObject);

        if (!blockAll)
        {
            wrapperObj.GetComponent<WindowWrapper>().DisableColider();
        }

        WindowWrapper wrapperTop = GetStackTop();

        // Unscaled wrappers get scale one. Otherwise the prefab's own scale is multiplied by the
        // camera's orthographic size (half its view height), so prefab scale 1 with size 5 gives
        // scale 5.
        if(notAutoScale)
        {
            wrapperObj.transform.localScale = Vector3.one;
        }
        else
        {
            // scale to camara ortographic size
            wrapperObj.transform.localScale *= _camera.orthographicSize;
        }

        //calculate new Position
        Vector3 position = Vector3.zero;

        // When a blocking window is open, the new window is stacked on it with the same x and y
        // and z reduced by _distanceBetweenWindows. Non-blocking windows never become the top, so
        // two toasts in a row land on the same spot.
        if(wrapperTop != null){

            position = wrapperTop.transform.position;

            position.z -= _distanceBetweenWindows;

        }else{

            // With no blocking window open, placement starts from the camera position pushed
            // _offset along z, whether or not non-blocking popups are showing.
            position = _camera.transform.position;

            // camara z position + offset
            position.z += _offset;

        }

        // tranfer to the wrapper position
        wrapperObj.transform.position = position;

        // get wrapper component
        WindowWrapper wrapper = wrapperObj.GetComponent<WindowWrapper>();

        // if component exist
        AbstractPopup popupScript = null;
        // If the instantiated wrapper has no WindowWrapper, no popup is created and null is
        // returned; every caller checks for null before setup.
        if (wrapper != null)
        {

            GameObject popup = (GameObject) Instantiate(popupPrefab.gameObject);

            // change parent and copy transform
            popup.transform.SetParentAndCopyTransform(wrapper.WindowHolder.transform);

            popupScript = popup.GetComponent<AbstractPopup>();

            // Only blocking popups are pushed and block dragging. Passing ClosePopup together with
            // the wrapper lets the popup hand that same wrapper back, so the wrapper can be
            // removed from the stack.
            if (blockAll)
            {
                _windowsList.Add(wrapper);
                WorldManager.BlockDrag = true;
                AWagonManager.BlockDrag = true;
                popupScript.Open(ClosePopup, wrapper);
            }
            else
            {
                // With no callback, closing a non-blocking popup does not reach ClosePopup.
                popupScript.Open(null, wrapper);
            }


        }

        // return popup
        return popupScript;
    }

    /// <summary>
    /// Close callback of blocking popups. It raises background volume, removes the wrapper
    /// (List.Remove ignores one not in the list) and clears both drag blocks only when no blocking
    /// popup remains. For example, with two open, closing one leaves dragging blocked until the
    /// other also closes.
    /// </summary>
    public void ClosePopup(WindowWrapper wrapper)
    {
        AudioManager.Instance.IncreaseBackgroundVolumeWithFade(1.0f);

        _windowsList.Remove(wrapper);

        if (_windowsList.Count == 0)
        {
            WorldManager.BlockDrag = false;
            AWagonManager.BlockDrag = false;
        }
    }

	/// <summary>
	/// Asks every blocking popup, newest first, to close with or without fade. Walking backward
	/// keeps the remaining indices valid if a close removes its wrapper through ClosePopup.
	/// Non-blocking popups are not in the list and stay open.
	/// </summary>
	public void CloseAllPopups(bool withFade = true)
	{
        for (int i = _windowsList.Count - 1; i >= 0; i--)
		{
			if (withFade)
			{
				_windowsList[i].Popup.CloseWithFade();
			}
			else
			{
				_windowsList[i].Popup.Close();
			}
		}
	}
}
