/*
 * Tracks whether the user may open locked content. It combines a stored subscription flag, free
 * days from promocodes or the Android activity, an account subscription SKU, and reports from
 * Google Play billing and a carrier path. It runs as a MonoBehaviour singleton kept across scene
 * loads. Awake restores state from PlayerPrefs, trusting the stored flag only until an offline
 * tolerance date, and then starts billing. Store events and purchase callbacks go through
 * SetSubscribed and SetUnsubscribed, which persist state and, through the Subscribed setter, fire
 * the registered lock or unlock callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;

public class SubscriptionManager : MonoBehaviour
{
    private const string PlayerPrefsFreeDaysExpirationDateKey = "free_days_expiration_date";
	private const string PlayerPrefsSubscriptionFreeDaysExpirationDateKey = "subscription_free_days_expiration_date";
    private const string EverSubscribedKey = "EverSubscribedKey";
    private const string IsSubscribedKey = "isSubscribed";
    private const string SubscriptionTypeKey = "SubscriptionType";
    private const string CancellationTypeKey = "CancellationType";
    private const string SimulateNonSubscriberKey = "SimulateNonSubscriberKey";
    private const string LastSubscriptionCheckStrKey = "lastSubscriptionCheckStr";
    private const string SubscriptionPeriodKey = "SubscriptionPeriod";
    /// <summary>
    /// A stored subscription is accepted for this many days after the last saved check; see
    /// GetOfflineToleranceDate.
    /// </summary>
    private const int GracePeriodInDays = 7;

    private bool _subscribed = false;
    private CancellationType _cancellationType = CancellationType.None;
    private SubscriptionType _subscriptionType;
    private SubscriptionPeriod _subscriptionPeriod = SubscriptionPeriod.Unknown;

    public bool _logging = false;

	/// <summary>
	/// Each store gets a pair of fields: Finished means it has reported, and Value means it found a
	/// subscription. SetUnsubscribed(type, sku) reads the other store's pair before it unlocks
	/// anything.
	/// </summary>
	private bool _googleFinished = false; 
	private bool _googleValue = false; 
	private bool _carrierFinished = false; 
	private bool _carrierValue = false; 

	private bool _subscriptionManagerReady = false;

    public bool AllowPhoneNumberRetrieval { get; set; }
	public bool SubscriptionManagerReady { get { return _subscriptionManagerReady;} }

	private string _sku;

	private string _accountSubscriptionSku;
	public string Sku { get {return _sku ;} }
	public string AccountSubcriptionSku { get {return _accountSubscriptionSku ;} }

    public enum PauseStatus {
        Ordinary,
        GooglePlaySubscription
    }

    /// <summary>
    /// While non-subscriber simulation is on, the getter returns false; otherwise an account SKU
    /// also counts. The setter fires NotifyUnlock or NotifyLock on every assignment, even when the
    /// value is unchanged, and a true value marks the user as ever subscribed.
    /// </summary>
    public bool Subscribed {
        get {
            if (IsNonSubscriberSimulationEnabled())
                return false;

            else
                return _subscribed || HasAccountSubscription();
        }
        set {
            _subscribed = value;

            CrashlyticsPlugin.SetString("Subscribed", _subscribed.ToString());

            if (_subscribed) {
                SetEverSubscribed();
                NotifyUnlock.Fire();
            }
            else {
                NotifyLock.Fire();
            }
        }
    }
    public CancellationType CurrentCancellationType { get { return _cancellationType; } }
    public SubscriptionType CurrentSubscriptionType { get { return _subscriptionType; } }
    /// <summary>
    /// Reads only _subscribed and the ever-subscribed flag, so an account SKU or the simulation
    /// flag does not affect it.
    /// </summary>
    public bool SubscriptionExpired { get { return GetEverSubscribed() && !_subscribed; } }

    private static SubscriptionManager _instance;

    private SubscriptionCheck _subscriptionCheck;

    public static SubscriptionManager Instance {
        get {
            if (_instance == null) {
                // Covers access before Awake has set _instance.
                _instance = (SubscriptionManager)FindObjectOfType(typeof(SubscriptionManager));
            }
            return _instance;
        }
    }

    System.Action NotifyUnlock;
    public void RegisterNotifyUnlock(System.Action callback) {
        NotifyUnlock += callback;
    }

    public void UnregisterNotifyUnlock(System.Action callback) {
        NotifyUnlock -= callback;
    }

    System.Action NotifyLock;
    public void RegisterNotifyLock(System.Action callback) {
        NotifyLock += callback;
    }
    public void UnregisterNotifyLock(System.Action callback) {
        NotifyLock -= callback;
    }

    private Boolean GetEverSubscribed() {
        return PlayerPrefs.GetInt(EverSubscribedKey, 0) == 1;
    }

    private void SetEverSubscribed() {
        if (!GetEverSubscribed()) {
            PlayerPrefs.SetInt(EverSubscribedKey, 1);
            PlayerPrefs.Save();
        }
    }

    private void CheckFreeDays() {
        // Calls a method by name on the current Android activity.
        using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("checkIfReceivedFreeDays");
        }
    }

    public DateTime GetOfflineToleranceDate() {
        DateTime currentDate = DateTime.Now;
        // The stored check date falls back to now, so with no record the tolerance ends 7 days
        // from now. For example, a last check on the 1st at 10:00 is trusted until the 8th at
        // 10:00.
        DateTime lastCheckDate = DateTime.Parse(PlayerPrefs.GetString(LastSubscriptionCheckStrKey, currentDate.ToString()));
        DateTime expirationDate = lastCheckDate.AddDays(GracePeriodInDays);
        // For daily plans the grace period is not used: the limit becomes the expiration date from
        // KiwiManager plus one day.
        if (_subscriptionPeriod == SubscriptionPeriod.Daily) {
            expirationDate = KiwiManager.Instance.GetSubscriptionExpirationDate().AddDays(1);
        }
        return expirationDate;
    }

    void Awake(){
        // Setting _instance and creating _subscriptionCheck come first, because later steps may
        // reach SetGoogleSubscription.
        DontDestroyOnLoad(this);
        _instance = this;
        _subscriptionCheck = new SubscriptionCheck();
        CheckFreeDays();
        // During free days the stored subscription flag is not read and billing is not initialised
        // here.
        if (IsWithinFreeDays()) {
            _subscriptionType = SubscriptionType.FreeDays;
            Subscribed = true;
        }
        else {
            // The period must be loaded before GetOfflineToleranceDate, because its daily branch
            // depends on it.
            _subscriptionPeriod = (SubscriptionPeriod)PlayerPrefs.GetInt(SubscriptionPeriodKey, (int)SubscriptionPeriod.Unknown);
            Debug.Log("[SubscriptionManager] subscription period: " + _subscriptionPeriod);

            VerifySubscriptionStatus(GetOfflineToleranceDate());
            GoogleIABManager.Instance.Init(_logging);        
        }
           
        
        VerifyCancellationStatus();
        AllowPhoneNumberRetrieval = true;
		_subscriptionManagerReady = true;
    }

    private void VerifySubscriptionStatus(DateTime expirationDate) {
        Debug.Log("[SubscriptionManager] expirationDate: " + expirationDate);
        // When the tolerance date has passed, nothing is assigned, so _subscribed keeps its value
        // and the stored flag is ignored.
        if (expirationDate.CompareTo(System.DateTime.Now) >0) {
            Subscribed = PlayerPrefs.GetInt(IsSubscribedKey, 0) == 1;
            if (Subscribed) {
                _subscriptionType = (SubscriptionType)PlayerPrefs.GetInt(SubscriptionTypeKey, (int)SubscriptionType.None);
            }
        }
    }

    private void VerifyCancellationStatus() {
        _cancellationType = (CancellationType)PlayerPrefs.GetInt(CancellationTypeKey, (int)CancellationType.None);
    }

    // The store's half of the subscription check: the billing service answers Init, then its
    // inventory tells whether a store subscription is there.
    void OnEnable() {
        GoogleIABManager.billingSupportedEvent += OnGoogleBillingSupported;
        GoogleIABManager.queryInventorySucceededEvent += OnGoogleInventory;
    }

    void OnDisable() {
        GoogleIABManager.billingSupportedEvent -= OnGoogleBillingSupported;
        GoogleIABManager.queryInventorySucceededEvent -= OnGoogleInventory;
    }

    private void OnGoogleBillingSupported() {
        // Billing support triggers an inventory query, whose result arrives in OnGoogleInventory.
        GoogleIABManager.Instance.QueryInventory();
    }

    private void OnGoogleInventory(List<GooglePurchase> purchases) {
        // Only the first purchase's productId becomes the SKU. The result is passed to
        // SubscriptionCheck whether or not a purchase was found.
        bool hasSubscription = purchases.Count > 0;
        if (hasSubscription) {
            SetSubscribed(SubscriptionType.GooglePlay, purchases[0].productId);
        } else if (!IsWithinFreeDays()) {
            // Free days are not the store's to end (Awake does not ask the store during them).
            SetUnsubscribed(SubscriptionType.GooglePlay, null);
        }
        SetGoogleSubscription(hasSubscription);
    }

    void Start() {
        // Runs after Awake has restored the types these checks test.
        CheckPendingCancellation();
        CheckPendingSubscription();
        CheckDailySubscription();
    }

    void OnApplicationPause(bool pauseStatus) {
        // False means the app is resuming. Billing is initialised again unless the pause came from
        // the Google Play subscription flow.
        if (!pauseStatus){
            PromocodeUtils.LogRedeemedSpecialPromocodes ();
            
            using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
                currentActivity.Call("checkIfReceivedFreeDays");
            }
            
            if (SceneManager.Instance.PauseReason != SceneManager.PauseStatus.GooglePlaySubscription) {
                GoogleIABManager.Instance.Init(_logging);
            } else {
                Debug.Log("[SubscriptionManager] Pause reason: GooglePlaySubscription");
            }

            CheckPendingSubscription();
            CheckDailySubscription();
        }
    }

    public void CheckPendingSubscription() {
        if (_subscriptionType == SubscriptionType.Pending) {
            CarrierIAB.CheckPendingSubscription();
            KiwiPurchaseCybenoArManager.Instance.CheckPendingSubscription();
        }
    }

    public void CheckPendingCancellation() {
        if (_cancellationType == CancellationType.Pending) {
            KiwiPurchaseCybenoArManager.Instance.CheckPendingCancellation();
        }
    }

    public void CheckDailySubscription() {
        if (_subscriptionPeriod == SubscriptionPeriod.Daily) {
            Debug.Log ("[SubscriptionManager] CheckDailySubscrition: check daily subscription");
            // The daily subscription is treated as expiring one day after KiwiManager's expiration
            // date.
            DateTime expirationDate = KiwiManager.Instance.GetSubscriptionExpirationDate().AddDays(1);
            Debug.Log ("[SubscriptionManager] CheckDailySubscrition: expiration date: " + expirationDate);
            Debug.Log ("[SubscriptionManager] CheckDailySubscrition: current date: " + System.DateTime.Now);
            // Subscriptions are fetched once that day has passed or the user is not subscribed.
            // The success callback is null, and only an error unsubscribes.
            if (System.DateTime.Now.CompareTo(expirationDate) >0 || !Subscribed) {
                Debug.Log ("[SubscriptionManager] CheckDailySubscrition: FetchSubscriptions");
                KiwiManager.Instance.FetchSubscriptions(null, delegate(string error) {
                    SetUnsubscribed();
                    Debug.Log ("[SubscriptionManager] CheckDailySubscrition: error checking daily subscription");
                    return;
                }
                );
            }

        }
    }

    public void SimulateNonSubscriber(string simulate) {
        Debug.Log ("[SubscriptionManager] Simulate Non-Subscriber: " + simulate);
        // Only "true" in any letter case enables the simulation. The callbacks fire without
        // changing _subscribed.
        int simulateStatus = simulate.ToLower() == "true" ? 1 : 0;
        PlayerPrefs.SetInt(SimulateNonSubscriberKey, simulateStatus);
        PlayerPrefs.Save();
        if (simulateStatus == 1)
            NotifyLock.Fire();
        else if (Subscribed)
            NotifyUnlock.Fire();
    }

    public bool IsNonSubscriberSimulationEnabled() {
        return (PlayerPrefs.GetInt(SimulateNonSubscriberKey, 0) == 1 ? true: false);
    }
    
    public void SetSubscribed(SubscriptionType subscriptionType, string sku){
        _subscriptionType = subscriptionType;
        // The period stays Unknown unless the SKU maps to carrier data, and the stored period is
        // written only in that case.
        _subscriptionPeriod = SubscriptionPeriod.Unknown;
        
        if (!String.IsNullOrEmpty(sku)) {
            _sku = sku;
            Debug.Log ("[SubscriptionManager] SetSuscribed SKU:" + sku);
            Syvelix.BravaVo.CarrierSubscriptionData carrierData = LocationProvider.Instance.GetCarrierSubscriptionDataBySku(sku);
            if (carrierData != null) {
                Debug.Log ("[SubscriptionManager] SetSuscribed Period:" + carrierData.Period);
                _subscriptionPeriod = carrierData.Period;
                PlayerPrefs.SetInt(SubscriptionPeriodKey, (int)carrierData.Period);
                PlayerPrefs.Save();
            }
            if (PartnerManager.Instance.InitBySubscription (_sku)) {
                SkinnableLocomotiveController.ScheduleReset ();
            }
        }

        // Any type other than Carrier is recorded on the Google side.
        if (subscriptionType == SubscriptionType.Carrier) {
            _carrierFinished = true; 
            _carrierValue = true; 
        } else {
			_googleFinished = true; 
			_googleValue = true; 
        }

        SetSubscribed();
    }

    public void SetSubscribed() {
        Subscribed = true;
        PlayerPrefs.SetInt(SubscriptionTypeKey, (int)_subscriptionType);
        PlayerPrefs.SetInt(IsSubscribedKey, 1);
        // The time saved here is the starting point of the offline grace period.
        PlayerPrefs.SetString(LastSubscriptionCheckStrKey, DateTime.Now.ToString());
        PlayerPrefs.Save();

        AnalyticsManager.Instance.SetPluginSubscriptionType(this.CurrentSubscriptionType.ToString());
    }

	public void SetUnsubscribed(SubscriptionType subscriptionType, string sku) {
		// Giftcard counts as the Google side. Example: Google reports none while the carrier has
		// not reported, so nothing happens. When the carrier later reports none, _googleFinished
		// is set and _googleValue is false, so the user is unsubscribed. If the carrier had
		// reported a subscription, a Google report of none does not unsubscribe.
		bool google = (subscriptionType == SubscriptionType.GooglePlay || subscriptionType == SubscriptionType.Giftcard );
		Debug.Log ("[SubscriptionManager] google: " + google + " sku: " + sku);
		if (!String.IsNullOrEmpty(sku)) {
			_sku = sku;
		} 
        if (google) {
			_googleFinished = true; 
			_googleValue = false; 
		} else {
			_carrierFinished = true; 
			_carrierValue = false; 
		}    
		bool otherStoreUnsubscribed = !google;
		bool unsubscribe = ( google && _carrierFinished && !_carrierValue || 
		                    otherStoreUnsubscribed && _googleFinished && !_googleValue );

        if (unsubscribe) {
		    SetUnsubscribed();
		}
	}

    /// <summary>
    /// Sets the type to None, writes a fresh check time, and clears the subscription partner.
    /// </summary>
    public void SetUnsubscribed() {
        Subscribed = false;
        _subscriptionType = SubscriptionType.None;
        PlayerPrefs.SetInt(SubscriptionTypeKey, (int)_subscriptionType);
        PlayerPrefs.SetInt(IsSubscribedKey, 0);
        PlayerPrefs.SetString(LastSubscriptionCheckStrKey, DateTime.Now.ToString());
        PlayerPrefs.Save();

        AnalyticsManager.Instance.SetPluginSubscriptionType(this.CurrentSubscriptionType.ToString());
        
        PartnerSubscription.ClearSubscriptionPartner ();
        
        Debug.LogWarning ("[SubscriptionManager] SetUnsubscribed");
    }

    public void SetCancellationPending() {
        _cancellationType = CancellationType.Pending;
        PlayerPrefs.SetInt(CancellationTypeKey, (int)_cancellationType);
        PlayerPrefs.Save();
    }

    public void SetCancellationFinished() {
        // Only the stored key is removed. _cancellationType stays Pending in memory until the next
        // Awake reads the default None.
        PlayerPrefs.DeleteKey(CancellationTypeKey);
        PlayerPrefs.Save();
    }
    
    public void SetAccountSubscription(string sku) {
        _accountSubscriptionSku = sku;
        // An empty SKU locks only if nothing else keeps the user subscribed, while a non-empty SKU
        // always fires unlock.
        if (string.IsNullOrEmpty (sku)) {
		    _accountSubscriptionSku = string.Empty;
		    if (!Subscribed) {
                NotifyLock.Fire();
            }
        } else {
            _accountSubscriptionSku = sku;
            NotifyUnlock.Fire();
			if (PartnerManager.Instance.InitBySubscription (sku)) {
				SkinnableLocomotiveController.ScheduleReset ();
			}
        }
    }

    public bool HasAccountSubscription() {
        return !String.IsNullOrEmpty(_accountSubscriptionSku);
    }

    private void ShowFreeDaysInfoPopup(string daysCountStr){
        string msg = LocationProvider.Instance.GetString ("won_free_days_msg");
        msg = String.Format(msg, daysCountStr);
        WindowsManager.Instance.ShowInformationPopup(msg, 7.0f);
    }

    public void PromocodeValidationCallback(string jsonResponse) {
        if (!String.IsNullOrEmpty(jsonResponse)) {
            try {
                
                PromocodeProperties promocodeResult = PromocodeProperties.FromJson(jsonResponse);
                                
                string freeDaysStr = null;
				string sponsor = null;
                // The v2 format is tried first and v1 is used only when v2 is not valid.
                // Subscription days are saved to their own expiry and also added as free days,
                // while trial or free days are only added. Any exception, including one from
                // int.Parse, shows the invalid-code alert.
                PromocodePropertiesv2 promocodeResultv2 = PromocodePropertiesv2.FromJson(jsonResponse);
                if(promocodeResultv2.IsValid()){
					if(promocodeResultv2.subscription_days > 0){
						SaveSubscriptionFreeDays(promocodeResultv2.subscription_days);
						freeDaysStr = promocodeResultv2.subscription_days + "";
                    } else if (promocodeResultv2.trial_days > 0) {
                        freeDaysStr = promocodeResultv2.trial_days + "";
					}		
					if(!String.IsNullOrEmpty(promocodeResultv2.sponsor)){
						sponsor = promocodeResultv2.sponsor;
					}
                } else {            
					if(promocodeResult.subscription_free_days > 0){
						SaveSubscriptionFreeDays(promocodeResult.subscription_free_days);
						freeDaysStr = promocodeResult.subscription_free_days + "";
					} else if(promocodeResult.free_days > 0) {
						freeDaysStr = promocodeResult.free_days + "";
					}
					if(!String.IsNullOrEmpty(promocodeResult.sponsor)){
						sponsor = promocodeResult.sponsor;
					}
				} 
                
                // freeDaysStr stays null when no day count is positive, so AddFreeDays returns
                // false and the invalid-code alert is shown.
                if (AddFreeDays (freeDaysStr)) {
                    ShowFreeDaysInfoPopup(freeDaysStr);
                    WindowsManager.Instance.HidePromocodeScreen();
                    WindowsManager.Instance.HideSettingsScreen();
					if(!String.IsNullOrEmpty(sponsor)){
						SponsoredSession.SetSponsor(sponsor, int.Parse(freeDaysStr));
						SponsoredSession.ApplySponsorLogic();
					}
                } else {
                    WindowsManager.Instance.ShowAlertPopupOneButton("PromocodeInvalidCodeTitle", "PromocodeInvalidCodeMsg", "OK");
                }
            } catch {
                Debug.LogWarning("Could not parse Json file");
                WindowsManager.Instance.ShowAlertPopupOneButton("PromocodeInvalidCodeTitle", "PromocodeInvalidCodeMsg", "OK");
            }
        } else {
            WindowsManager.Instance.ShowAlertPopupOneButton("PromocodeInvalidCodeTitle", "PromocodeInvalidCodeMsg", "OK");        
        }    
        
        // Runs on every path, including errors.
        WindowsManager.Instance.HideLoadingPopup();
    }   
    
    public void ReceivedFreeDaysCallback(string daysCountStr) {
        if (AddFreeDays(daysCountStr)) {
            ShowFreeDaysInfoPopup(daysCountStr);
        }
    }

    public bool AddFreeDays(int days) {
        return AddFreeDays (days.ToString());
    }

    private bool AddFreeDays(string daysCountStr) {
        // Days extend the current expiry while it lasts, or start from now. For example, with
        // expiry on the 5th and today the 3rd, 7 days give the 12th; once expired, they give today
        // plus 7. Int32.Parse throws on non-numeric text, and Carrier or GooglePlay types are
        // kept.
        if (daysCountStr != null && !daysCountStr.Equals(string.Empty)) {
            DateTime currentExpirationDate = GetFreeDaysExpirationDate();
            DateTime currentDate = DateTime.Now;
            DateTime newExpirationDate;
            if (IsWithinFreeDays()) {
                newExpirationDate = currentExpirationDate.AddDays(Int32.Parse(daysCountStr));
            } else {
                newExpirationDate = currentDate.AddDays(Int32.Parse(daysCountStr));
            }
            
            PlayerPrefs.SetString(PlayerPrefsFreeDaysExpirationDateKey, newExpirationDate.ToString());
            PlayerPrefs.Save();
            
            if (_subscriptionType != SubscriptionType.Carrier &&
                _subscriptionType != SubscriptionType.GooglePlay) {
                _subscriptionType = SubscriptionType.FreeDays;
            }   
            Subscribed = true;
            
            return true;
        }
        
        return false;
    }
    
    public void UnlockAsPending() {
        // Writes _subscribed directly, so the ever-subscribed flag and Crashlytics value are not
        // updated; the unlock callback is fired explicitly below.
        _subscribed = true;
        _subscriptionType = SubscriptionType.Pending;
        PlayerPrefs.SetInt(IsSubscribedKey, 1);
        PlayerPrefs.SetString(LastSubscriptionCheckStrKey, DateTime.Now.ToString());
        PlayerPrefs.SetInt(SubscriptionTypeKey, (int)_subscriptionType);
        PlayerPrefs.Save();
        NotifyUnlock.Fire();
    }

    public void Unlock() {
        Subscribed = true;
        _subscriptionType = SubscriptionType.FreeMinutes;
    }

    public void Lock() {
        // Only a FreeMinutes unlock is undone here.
        if (_subscriptionType == SubscriptionType.FreeMinutes) {
            Subscribed = false;
            _subscriptionType = SubscriptionType.None;
        }
    }

    public static bool IsWithinFreeTime() {
        return IsWithinFreeMinutes() || IsWithinFreeDays();
    }

    public static bool IsWithinFreeMinutes() {
        return (_instance.CurrentSubscriptionType == SubscriptionType.FreeMinutes);
    }

    public static bool IsWithinFreeDays() {
        DateTime freeDaysExpirationDate = GetFreeDaysExpirationDate();
        return (System.DateTime.Now.CompareTo(freeDaysExpirationDate) < 0);
    }

    public static int FreeDaysLeft() {
        DateTime freeDaysExpirationDate = GetFreeDaysExpirationDate();
        // Remaining hours divided by 24 and rounded. For example, 30 hours is 1.25, which rounds
        // to 1 day; an expired date gives zero or a negative number.
        return (int)Mathf.Round((float)(freeDaysExpirationDate - System.DateTime.Now).TotalHours/24f);
    }

    public static DateTime GetFreeDaysExpirationDate() {
        // A missing key defaults to yesterday, so the user is not within free days.
        return DateTime.Parse(PlayerPrefs.GetString(PlayerPrefsFreeDaysExpirationDateKey, System.DateTime.Now.AddDays(-1).ToString()));
    }

    public static bool IsWithinSubscriptionFreeDays() {
		DateTime subscriptionFreeDaysExpirationDate = GetSubscriptionFreeDaysExpirationDate();
		return (System.DateTime.Now.CompareTo(subscriptionFreeDaysExpirationDate) < 0);
	}

	private static DateTime GetSubscriptionFreeDaysExpirationDate() {
		return DateTime.Parse(PlayerPrefs.GetString(PlayerPrefsSubscriptionFreeDaysExpirationDateKey, System.DateTime.Now.AddDays(-1).ToString()));
	}

	private void SaveSubscriptionFreeDays(int freeDays){		
		DateTime currentDate = DateTime.Now;
		// The base is the free-days expiry if it is still running, otherwise now. The promocode
		// flow calls this before AddFreeDays, so both expiries extend from the same old free-day
		// expiry.
		if(IsWithinFreeDays()){
			currentDate = GetFreeDaysExpirationDate();
		}		
		PlayerPrefs.SetString(PlayerPrefsSubscriptionFreeDaysExpirationDateKey, currentDate.AddDays(freeDays).ToString());
		PlayerPrefs.Save();
		
	}

    public void ShowSubscriptionPopup(Syvelix.BravaVo.ShowSubscriptionPopupAction action) {
		WindowsManager.Instance.ShowSubscriptionPopup (action);
	}

    private void GooglePlayRestoreSubscription() {
    }

	public bool IsInTrialMode(){
		// Only store or giftcard subscriptions can be in trial, and only when KiwiManager reports
		// exactly "TRIAL".
		if(CurrentSubscriptionType == SubscriptionType.Carrier || 
		   CurrentSubscriptionType == SubscriptionType.GooglePlay ||
		   CurrentSubscriptionType == SubscriptionType.Giftcard){
			string subscriptionType = KiwiManager.Instance.getSubscriptionType ();
			return "TRIAL".Equals(subscriptionType);
		} else {
			return false;
		}
	}
	
	public void SetGoogleSubscription (bool hasSubscription) {
		_subscriptionCheck.SetGoogleSubscription(hasSubscription);
	}

	public void SetKiwiSubscription (bool hasSubscription) {		
		_subscriptionCheck.SetKiwiSubscription (hasSubscription);
	}

	public void RestoreSubscription() {
		KiwiManager.Instance.RestoreSubscription (_sku, KiwiManager.EPlatformType.GOOGLE);
	}	

	public static KiwiSubscription JsonToKiwiSubscription(string json) {
        // Parses the JSON into a dictionary and wraps it in a KiwiSubscription.
        Dictionary<string,object> dict = json.dictionaryFromJson();
        KiwiSubscription subscription = new KiwiSubscription(dict);
        return subscription;
    }

}

namespace Syvelix.BravaVo {
	using System;
	using System.Collections.Generic;
		
	public class CharacterGroupData {
		#region Fields
		private string _id;
		private string _name;
		private string _imageUrl;
		private string _mainCharacter;
		private CharacterList[] _characterArray;
		#endregion
		
		public CharacterGroupData() {
			_id = String.Empty;
			_name = String.Empty;
			_imageUrl = String.Empty;
			_mainCharacter = String.Empty;
			_characterArray = null;
		}
		
		#region Getters and Setters
		public string id {
			get {
				return _id;
			}
			set {
				_id = value;
			}
		}
		public string name {
			get {
				return _name;
			}
			set {
				_name = value;
			}
		}
		public string imageUrl {
			get {
				return _imageUrl;
			}
			set {
				_imageUrl = value;
			}
		}
		public string mainCharacter {
			get {
				return _mainCharacter;
			}
			set {
				_mainCharacter = value;
			}
		}
		public CharacterList[] characterArray {
			get {
				return _characterArray;
			}
			set {
				_characterArray = value;
			}
		}
		#endregion
		
		/// <summary>
		/// The four string fields are read through DictionaryUtils. characterArray stays null
		/// unless "charactersList" is present; its value is cast to a list, and each entry that is
		/// not a dictionary reaches CharacterList.FromDictionary as null.
		/// </summary>
		public static CharacterGroupData FromDictionary(Dictionary<string,object> dictionariedData) {
			CharacterGroupData groupData = new CharacterGroupData();
			
			groupData.id = DictionaryUtils.GetString(dictionariedData, "id");
			groupData.name = DictionaryUtils.GetString(dictionariedData, "name");
			groupData.imageUrl = DictionaryUtils.GetString(dictionariedData, "imageUrl");
			groupData.mainCharacter = DictionaryUtils.GetString(dictionariedData, "mainCharacter");
			
			if(dictionariedData != null && dictionariedData.ContainsKey("charactersList")) {
				List<object> characters = dictionariedData["charactersList"] as List<object>;
				CharacterList[] characterArray = new CharacterList[characters.Count];
				for(int i = 0; i < characters.Count; i++) {
					Dictionary<string, object> character = characters[i] as Dictionary<string, object>;
					characterArray[i] = CharacterList.FromDictionary(character);
				}
				
				groupData.characterArray = characterArray;
			}
			
			return groupData;
		}
		
		public class CharacterList {
			#region Fields
			private string _id;
			private string _bannerImageUrl;
			private string[] _videoList;
			#endregion
			
			public CharacterList() {
				_id = String.Empty;
				_bannerImageUrl = String.Empty;
				_videoList = null;
			}
			
			#region Getters and Setters
			public string id {
				get {
					return _id;
				}
				set {
					_id = value;
				}
			}
			public string bannerImageUrl {
				get {
					return _bannerImageUrl;
				}
				set {
					_bannerImageUrl = value;
				}
			}
			public string[] videoList {
				get {
					return _videoList;
				}
				set {
					_videoList = value;
				}
			}
			#endregion
			
			/// <summary>
			/// videoList stays null when the key is absent; otherwise each entry is converted with
			/// ToString, in the original order.
			/// </summary>
			public static CharacterList FromDictionary(Dictionary<string,object> dictionariedData) {
				CharacterList charData = new CharacterList();
				charData.id = DictionaryUtils.GetString(dictionariedData, "id");
				charData.bannerImageUrl = DictionaryUtils.GetString(dictionariedData, "bannerImageUrl");
				
				if(dictionariedData != null && dictionariedData.ContainsKey("videoList")) {
					List<object> videos = dictionariedData["videoList"] as List<object>;
					string[] videoArray = new string[videos.Count];
					for(int i = 0; i < videos.Count; i++) {
						videoArray[i] = videos[i].ToString();
					}
					charData.videoList = videoArray;
				}
				
				return charData;
			}
		}
	}	
}
