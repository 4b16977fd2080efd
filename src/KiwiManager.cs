/*
 * Wraps an Android subscription plugin and a user plugin in one scene-persistent singleton that
 * starts purchases, restores and checks, and receives their results through public callback
 * methods. Start waits for localized content, validates partner subscriptions and then checks
 * subscriptions, and separately fetches the user profile at most once per 30 minutes. The fetch
 * time, the last promo code and pending-subscription flags live in PlayerPrefs. A restore batch is
 * tracked by a SKU array, a result counter and a feedback flag, so one batch shows at most one
 * popup. Check results are forwarded to SubscriptionManager and to caller-supplied events.
 */
using UnityEngine;
using System;
using System.Collections;
using static Syvelix.BravaVo.SubscriptionAction;

/// <summary>
/// This class is responsible for performing subscriptions using Mozca Fortumo and Google InAppBilling.
/// </summary>
public class KiwiManager : MonoBehaviour 
{
	#region const
	/// <summary>
	/// Compared against the seconds elapsed since the stored fetch time; 1800 s is 30 minutes.
	/// </summary>
	private const double FetchProfileIntervalInSeconds = 1800; //30min
	/// <summary>
	/// Holds DateTime.Now.ToString() in the device's culture format, which FetchProfileIfNeeded
	/// reads back with DateTime.Parse.
	/// </summary>
	private const string LastFetchProfileKey = "KiwiLastFecthProfile";

	/// <summary>
	/// Localization keys looked up through LocationProvider for the popup shown when a restore
	/// batch ends without a success.
	/// </summary>
	private const string KiwiRestoreInvalidTitleKey = "KiwiRestoreInvalidTitle";
	private const string KiwiRestoreInvalidMessageKey = "KiwiRestoreInvalidMessage";
	public const string KiwiSubscriptionFailedTitleKey = "KiwiSubscriptionFailedTitle";
	public const string KiwiSubscriptionFailedMessageKey = "KiwiSubscriptionFailedMessage";
	public const string KiwiPendingSubscriptionFailedMessageKey = "KiwiPendingSubscriptionFailedMessage";

	/// <summary>
	/// Selects which plugin method RegisterSubscription and RestoreSubscription call; any other
	/// value makes them do nothing.
	/// </summary>
	public enum EPlatformType {MOZCA_FORTUMO, GOOGLE}
	/// <summary>
	/// Suffix tested with EndsWith in IsLastSkuToRestore; it is a mutable static, so changing it
	/// changes that test for all instances.
	/// </summary>
	public static string InAppPurchaseSku = "nonrenewable"; //default

	/// <summary>
	/// Stores the last code passed to ValidateGiftcard.
	/// </summary>
	private const string LastUsedPromocodeKey = "LastUsedPromocodeKey";
	#endregion

	#region instance
	/// <summary>
	/// Filled lazily by Instance; Awake does not assign it.
	/// </summary>
	private static KiwiManager _instance = null;
	#endregion

	#region subscription checking
	/// <summary>
	/// Created on first read of KiwiSubscriptionPlugin, as the Android implementation.
	/// </summary>
	ISubscriptionPlugin _subscriptionPlugin = null;
	IKiwiUserPlugin _userPlugin = null;
	#endregion
	
	#region public variables
	/// <summary>
	/// Subscription invalid callback.
	/// </summary>
	public Action SubscriptionInvalid;

	/// <summary>
	/// Set true by OnCheckSubscriptionsSucceeded when no SKU is found while a subscription was
	/// pending; nothing in this class sets it back to false.
	/// </summary>
	private bool _pendingInvalidSubscritionMessage = false;

	/// <summary>
	/// Creates the plugin on first access and returns the same object afterwards.
	/// </summary>
	public ISubscriptionPlugin KiwiSubscriptionPlugin
	{
		get
		{
			if (this._subscriptionPlugin == null)
			{
				this._subscriptionPlugin = new SubscriptionPluginAndroid();
			}
			return this._subscriptionPlugin;
		}
	}

	public IKiwiUserPlugin KiwiUserPlugin
	{
		get
		{
			if (this._userPlugin == null)
			{
				this._userPlugin = new KiwiUserPluginAndroid();
			}
			return this._userPlugin;
		}
	}

	public bool PendingInvalidSubscriptionmessage
	{
		get 
		{
			return _pendingInvalidSubscritionMessage;
		}
	}


	#endregion

	#region instance
	/// <summary>
	/// Gets the singleton instance.
	/// </summary>
	/// <value>The instance of the KiwiManager.</value>
	public static KiwiManager Instance
	{
		get
		{
			// FindObjectOfType runs on first access and yields null if no KiwiManager is in the
			// loaded scenes; a non-null result is cached.
			if (_instance == null)
			{
				_instance = (KiwiManager)FindObjectOfType(typeof(KiwiManager));
			}
			return _instance;
		}
	}
	#endregion
	
	#region Initialization methods
	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// Keeps this object across scene loads so plugin callbacks, restore counters and event
		// fields survive a scene change.
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// The code is saved before the plugin is called, so GetLastUsedPromocode returns it even if
	/// validation later fails.
	/// </summary>
	public void ValidateGiftcard(string giftcard)
	{
		if(this.KiwiSubscriptionPlugin != null)
		{
			PlayerPrefs.SetString(KiwiManager.LastUsedPromocodeKey, giftcard);
			PlayerPrefs.Save();
			this.KiwiSubscriptionPlugin.ValidateGiftcard (giftcard);
		}
	}

	public string GetLastUsedPromocode()
	{
		// This fallback text is returned when no code has ever been stored.
		return PlayerPrefs.GetString(KiwiManager.LastUsedPromocodeKey, "cant retrieve");
	} 

	/// <summary>
	/// Start this instance.
	/// </summary>
	private IEnumerator Start()
	{
		// Yields one frame per loop until localized content is ready, so neither partner
		// validation nor the check begins earlier.
		while(!LocationProvider.Instance.ContentLocationInitialized)
		{
			yield return null;
		}

		//first see if any partner subscription exists
		PartnerManager.Instance.ValidatePartnerSubscriptions( () =>
		{
			//now check kiwi subscriptions
			CheckSubscriptions();
		});

		// Runs right after partner validation is started, without waiting for its completion
		// callback.
		this.FetchProfileIfNeeded();			
	}
	#endregion
	

	public string getSubscriptionType()
	{
		if(this.KiwiSubscriptionPlugin != null)
		{
			return this.KiwiSubscriptionPlugin.GetSubscriptionType ();
		}
		else //emulating
		{
			return "None";
		}
	}

	/// <summary>
	/// Gets the expiration date for the giftcard subscription.
	/// </summary>
	/// <value>The expiration date.</value>
	public DateTime GiftcardExpirationDate()
	{
		if (this.KiwiSubscriptionPlugin != null)
		{
			// Seconds since the Unix epoch; for example 86400 gives 1970-01-02 00:00 UTC.
			long expirationSeconds = this.KiwiSubscriptionPlugin.GetSubscriptionExpiresAtSeconds(); //in seconds

			DateTime retExpirationDate = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			retExpirationDate = retExpirationDate.AddSeconds (expirationSeconds);

			return retExpirationDate;
		}
		else //emulating
		{
			Debug.Log("[KiwiManager] Subscription expiration default date: TODAY.");
			return DateTime.Today;
		}
	}

	/// <summary>
	/// Raises the application pause event.
	/// </summary>
	/// <param name="pause">If set to <c>true</c> pause.</param>
	private void OnApplicationPause(bool pause)
	{
		// Acts only on resume (pause false), not when the app goes to background.
		if(!pause)
		{
			Debug.Log ("[KiwiManager] App returned from background. Will try to perform signIn.");
			this.FetchProfileIfNeeded();
		}
	}

	/// <summary>
	/// On first run only the current time is stored and no fetch happens. Later, a fetch runs when
	/// more than 1800 s have passed: stored 10:00, now 10:31 gives 1860 &gt; 1800. The time is
	/// stored before fetching, so a failed fetch still waits a full interval. If parsing fails, the
	/// error is logged and the time is reset.
	/// </summary>
	private void FetchProfileIfNeeded()
	{
		try
		{
			if(PlayerPrefs.HasKey (LastFetchProfileKey))
			{
				// HasKey has been checked, so the default argument is not reached.
				DateTime lastFecthTime = DateTime.Parse(PlayerPrefs.GetString(LastFetchProfileKey, DateTime.Now.ToString()));
				double secondsFromLastFetch = (DateTime.Now - lastFecthTime).TotalSeconds;
				if(secondsFromLastFetch > FetchProfileIntervalInSeconds)
				{
					this.UpdateLastFetchProfile();
					this.FetchProfile();
				}
			}
			else
			{
				this.UpdateLastFetchProfile();
			}
		}
		catch(Exception e)
		{
			Debug.LogError(e);
			this.UpdateLastFetchProfile();
		}
	}

	private void UpdateLastFetchProfile()
	{
		PlayerPrefs.SetString(LastFetchProfileKey, DateTime.Now.ToString());
		PlayerPrefs.Save ();
	}

	#region subscription methods
	/// <summary>
	/// Registers the subscription.
	/// </summary>
	/// <param name="sku">SKU.</param>
	/// <param name="platform">Platform.</param>
	public void RegisterSubscription(string sku, EPlatformType platform)
	{
		switch(platform)
		{
			case EPlatformType.MOZCA_FORTUMO:
				this.KiwiSubscriptionPlugin.RegisterSubscriptionWithMozcaFortumo(sku);
				break;
			case EPlatformType.GOOGLE:
				this.KiwiSubscriptionPlugin.RegisterSubscriptionWithGoogle(sku);
				break;
			default:
				break;
		}
	}
	#endregion
		
	#region restore
	/// <summary>
	/// Restore batch state: the requested SKUs, how many plugin results have arrived, and whether a
	/// popup may still be shown.
	/// </summary>
	private string[] _skusToRestore = null;
	private int _skusToRestoreProcessed = 0;
	private bool _restoreShowFeedback = true;

	/// <summary>
	/// Processing restore.
	/// </summary>
	/// <returns><c>true</c>, if restore was processinged, <c>false</c> otherwise.</returns>
	public bool ProcessingRestore()
	{
		// A batch counts as running until one result per SKU has arrived; a null array means no
		// batch.
		if(_skusToRestore != null && _skusToRestoreProcessed != _skusToRestore.Length)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// True when there is no batch, when any SKU in the batch ends with InAppPurchaseSku, or when
	/// every result has arrived. With {"a.fortumo", "b.nonrenewable"} it is true from the first
	/// result, because the second SKU matches the suffix.
	/// </summary>
	public bool IsLastSkuToRestore()
	{
		//Google Play IAB returns Fortumo and Mozca first
		bool sbBeenDisplayed = false;
		if (_skusToRestore != null)
		{
			foreach (string skuToRestore in _skusToRestore) 
			{
				if (skuToRestore.EndsWith (InAppPurchaseSku))
				{
					sbBeenDisplayed = true;
					break;
				}
			}
		}
		return (_skusToRestore == null || sbBeenDisplayed || _skusToRestoreProcessed == _skusToRestore.Length);
	}

	/// <summary>
	/// Restores the subscriptions for the given skus.
	/// </summary>
	/// <param name="skus">Skus.</param>
	public void RestoreSubscription(string[] skus, EPlatformType platform)
	{
		// Off Android nothing happens and the batch state is left as it was.
		if (Application.platform != RuntimePlatform.Android) 
		{
			return;
		}

		if(!ProcessingRestore()) //dont allow a fresh restore while still restoring
		{
			// The counters are reset before any plugin call, because results may increment
			// _skusToRestoreProcessed.
			_skusToRestoreProcessed = 0;
			_restoreShowFeedback = true;
			_skusToRestore = skus;

			foreach(string sku in _skusToRestore)
			{
				Debug.Log(string.Format("[KiwiManager] RestoreSubscription({0})", sku));
				// Each SKU goes through the single-SKU overload; results come back through the
				// Restore* callback methods.
				this.RestoreSubscription(sku, platform);
			}
		}
	}
		
	/// <summary>
	/// Restores the subscription.
	/// </summary>
	/// <param name="sku">Sku.</param>
	public void RestoreSubscription(string sku, EPlatformType platform) 
	{
		// This overload does not touch the batch state, so calling it directly leaves the counters
		// and feedback flag unchanged.
		switch(platform)
		{
			case EPlatformType.MOZCA_FORTUMO:
				this.KiwiSubscriptionPlugin.RestoreSubscriptionWithMozcaFortumo(sku);
				break;
			case EPlatformType.GOOGLE:
				this.KiwiSubscriptionPlugin.RestoreSubscriptionWithGoogle(sku);
				break;
			default:
				break;
		}
	}
	#endregion

	public string GetGoogleAccountEmail()
	{
		if (Application.platform != RuntimePlatform.Android) 
		{
			return string.Empty;
		}

		return this.KiwiUserPlugin.GetGoogleAccountEmail ();
	}

	#region check subscriptions
	/// <summary>
	/// Checks the subscriptions.
	/// </summary>
	public void CheckSubscriptions(Action<string> successCallback = null, Action<string> failedCallback = null) 
	{
		// The callbacks are stored before the platform check, so they are replaced even off
		// Android, where no plugin call follows.
		OnCheckSubscriptionsFailedEvent = failedCallback;
		OnCheckSubscriptionsSuccessEvent = successCallback;
		
		if (Application.platform != RuntimePlatform.Android) 
		{
			return;
		}
		
		// OnCheckSubscriptionsSucceeded and OnCheckSubscriptionsFailed fire the stored events.
		this.KiwiSubscriptionPlugin.CheckSubscriptions();
	}
	
	
	public void FetchSubscriptions(Action<string> successCallback = null, Action<string> failedCallback = null) 
	{
		// These are the same fields CheckSubscriptions uses, so a fetch started while a check is
		// outstanding replaces the check's callbacks.
		OnCheckSubscriptionsFailedEvent = failedCallback;
		OnCheckSubscriptionsSuccessEvent = successCallback;
		
		if (Application.platform != RuntimePlatform.Android) 
		{
			return;
		}
		
		this.KiwiSubscriptionPlugin.FetchSubscriptions();
	}
	
	public void SyncSubscriptions()
	{
		if (Application.platform != RuntimePlatform.Android) 
		{
			return;
		}
		
		this.KiwiSubscriptionPlugin.SyncSubscription();
	}

	public Action<string> OnGetCountrySuccessEvent;
	public Action<string> OnGetCountryErrorEvent;
	public Action<string> OnCheckSubscriptionsFailedEvent;
	public Action<string> OnCheckSubscriptionsSuccessEvent;
	/// <summary>
	/// Gets the expiration date.
	/// </summary>
	/// <value>The expiration date.</value>
	public DateTime GetSubscriptionExpirationDate()
	{
		Debug.Log("[KiwiManager] GetSubscriptionExpirationDate 0");
		Debug.Log("[KiwiManager] Plugin = " + this.KiwiSubscriptionPlugin);

		try
		{
			if (this.KiwiSubscriptionPlugin != null)
			{
				Debug.Log("[KiwiManager] GetSubscriptionExpirationDate");
				string expirationStr = string.Empty;
				// Any exception, including a parse failure of this string, falls through to the
				// catch and returns DateTime.Now.
				expirationStr = this.KiwiSubscriptionPlugin.GetSubscriptionExpirationString(); //plugin returns utcdatetime
				Debug.Log("[KiwiManager] expirationDate: " + expirationStr);

				return DateTime.Parse(expirationStr);
			}
			else
			{
				Debug.Log("[KiwiManager] GetSubscriptionExpirationDate 1");
				return DateTime.Now.AddDays(1);
			}
		}
		catch
		(Exception e)
		{
			Debug.Log("[KiwiManager] expirationdate exception: " + e.Message );
			return DateTime.Now;
		}
	}


	#endregion

	#region Callbacks
	public void RegisterOnRegisteredSubscription(string message) 
	{
		// Registration results clear FortumoPendingKiwiRegisterKey; a registered or restored
		// result also clears the pending-subscription flag.
		this.SetAsUnpendingKiwiRegistry();
		this.SetAsUnpendingSubscription();
		Debug.Log("[KiwiManager] OnRegisteredSubscription: " + message);
	}

	public void RegisterOnRestoredSubscription(string message) 
	{
		this.SetAsUnpendingKiwiRegistry();
		this.SetAsUnpendingSubscription();
		Debug.Log("[KiwiManager] OnRestoredSubscription: " + message);
	}

	public void RegisterOnInvalidSubscription(string message) 
	{
		this.SetAsUnpendingKiwiRegistry();
		// Only when the pending flag is exactly 1 is it cleared and SubscriptionInvalid raised;
		// otherwise the flag stays as it is.
		if(PlayerPrefs.GetInt("FortumoPendingSubscriptionKey", 0) == 1)
		{
			this.SetAsUnpendingSubscription();

			//let user know what happen to the subscription process
			SubscriptionInvalid.Fire();
		}
		Debug.Log("[KiwiManager] OnInvalidSubscription: " + message);
	}


	public void RegisterOnProcessingSubscription(string message) 
	{
		// A processing result clears the registry flag but leaves the subscription pending.
		this.SetAsUnpendingKiwiRegistry();
		Debug.Log("[KiwiManager] OnProcessingSubscription: " + message);
	}


	public void RestoreOnRegisteredSubscription(string message) 
	{
		// Every result increments the counter before the feedback check, so ProcessingRestore ends
		// with the last result. The first success shows its popup and turns off feedback for the
		// rest of the batch.
		this._skusToRestoreProcessed++;
		if(_restoreShowFeedback)
		{
			_restoreShowFeedback = false;
			this.SetAsUnpendingSubscription();

			SubscriptionManager.Instance.SetSubscribed(SubscriptionType.Carrier, message);

			WindowsManager.Instance.ShowCarrierBillingSuccessPopup(SubscriptionPopupFlowTemplate.Blue, true);
			Debug.Log("[KiwiManager] RestoreOnRegisteredSubscription: " + message);
		}
	}

	public void RestoreOnRegisteredGiftcardSubscription(string message) 
	{
		// These screens are hidden on every giftcard result, even after feedback has already been
		// shown.
		WindowsManager.Instance.HidePromocodeScreen();
		WindowsManager.Instance.HideSettingsScreen();
		WindowsManager.Instance.HideLoadingPopup();
		
		this._skusToRestoreProcessed++;
		if (_restoreShowFeedback) 
		{
			_restoreShowFeedback = false;
			this.SetAsUnpendingSubscription();
			
			SubscriptionManager.Instance.SetSubscribed(SubscriptionType.Giftcard, message);
			
			WindowsManager.Instance.ShowGiftcardSuccessPopup();
			Debug.Log ("[KiwiManager] RestoreOnRegisteredGiftcardSubscription: " + message);
		}
	}

	public void RestoreOnRestoredSubscription(string message) 
	{
		this._skusToRestoreProcessed++;
		if (_restoreShowFeedback) 
		{
			_restoreShowFeedback = false;
			this.SetAsUnpendingSubscription();

			SubscriptionManager.Instance.SetSubscribed(SubscriptionType.Carrier, message);

			WindowsManager.Instance.ShowCarrierBillingSuccessPopup(SubscriptionPopupFlowTemplate.Blue, true);
			Debug.Log ("[KiwiManager] RestoreOnRestoredSubscription: " + message);
		}
	}
		
	public void RestoreOnInvalidSubscription(string message) 
	{
		this._skusToRestoreProcessed++;
		// Failures wait for IsLastSkuToRestore. With three SKUs that do not match the suffix, the
		// first two invalid results show nothing and the third shows the popup, unless an earlier
		// success already cleared _restoreShowFeedback.
		if (_restoreShowFeedback && this.IsLastSkuToRestore()) 
		{
			_restoreShowFeedback = false;
			this.SetAsUnpendingSubscription();
			WindowsManager.Instance.ShowMessagePopup(LocationProvider.Instance.GetString (KiwiRestoreInvalidTitleKey), 
			                                         LocationProvider.Instance.GetString (KiwiRestoreInvalidMessageKey), 
			                                         null);
			Debug.Log ("[KiwiManager] RestoreOnInvalidSubscription: " + message);
		}
	}

	public void RestoreOnProcessingSubscription(string message) 
	{
		this._skusToRestoreProcessed++;
		if (_restoreShowFeedback && this.IsLastSkuToRestore()) 
		{
			_restoreShowFeedback = false;
			this.SetAsUnpendingSubscription();
			WindowsManager.Instance.ShowMessagePopup(LocationProvider.Instance.GetString (KiwiRestoreInvalidTitleKey), 
			                                         LocationProvider.Instance.GetString (KiwiRestoreInvalidMessageKey), 
			                                         null);
			Debug.Log ("[KiwiManager] RestoreOnProcessingSubscription: " + message);
		}
	}

	public void OnCheckSubscriptionsSucceeded(string sku) 
	{
		// Stays false for an empty SKU or an exception, so SetKiwiSubscription receives false in
		// those cases; the success event fires in every case with the raw SKU.
		bool checkKiwi = false;
		try
		{
			Debug.Log("[KiwiManager] CheckSubscriptions: sku " + sku);
			if(string.IsNullOrEmpty(sku))
			{
				Debug.Log("[KiwiManager] CheckSubscriptions: no subscription");

				SubscriptionManager.Instance.SetUnsubscribed(SubscriptionType.Carrier, sku);

				if(PlayerPrefs.GetInt("FortumoPendingSubscriptionKey", 0) == 1) //if exactly 1 then this flag comes set from last subscription process. Setting _pendingInvalidSubscritionMessage to true should raise a subscription invalid fail message
				{
					this._pendingInvalidSubscritionMessage = true;
				}
				this.SetAsUnpendingSubscription();
			}
			else
			{
				Debug.Log("[KiwiManager] CheckSubscriptions: " + sku);
				
				SubscriptionType sType = this.getSubscriptionTypeBySKU(sku);
				SubscriptionManager.Instance.SetSubscribed(sType, sku);
					
				this.SetAsUnpendingSubscription();
				checkKiwi = true;
			}
		}
		catch(Exception e)
		{
			Debug.Log("[KiwiManager] CheckSubscriptions error: " + e.Message);
		}
		SubscriptionManager.Instance.SetKiwiSubscription(checkKiwi);
		OnCheckSubscriptionsSuccessEvent.Fire(sku);
	}
	
	private SubscriptionType getSubscriptionTypeBySKU(string sku)
	{
		// Defaults to GooglePlay. Carrier substrings are tested next, and giftcard is tested last
		// so it wins: "x.carrier.giftcard" maps to Giftcard.
		SubscriptionType retType = SubscriptionType.GooglePlay;
		if(sku.Contains("fortumo") || sku.Contains("mozca") || sku.Contains(".sbs")|| sku.Contains(".carrier"))
		{
			retType = SubscriptionType.Carrier;
		}
		if(sku.Contains("giftcard"))
		{
			retType = SubscriptionType.Giftcard;
		}		
		
		return retType;
	}
	
	public void OnCheckSubscriptionsFailed(string message) 
	{
		Debug.Log("[KiwiManager] CheckSubscriptions error");
		OnCheckSubscriptionsFailedEvent.Fire(message);
	}

	#endregion

	/// <summary>
	/// Writes 0 and saves at once; the checks in this class treat only the value 1 as pending.
	/// </summary>
	private void SetAsUnpendingSubscription()
	{
		PlayerPrefs.SetInt("FortumoPendingSubscriptionKey", 0);
		PlayerPrefs.Save();		
	}

	private void SetAsUnpendingKiwiRegistry()
	{
		PlayerPrefs.SetInt("FortumoPendingKiwiRegisterKey", 0);
		PlayerPrefs.Save();		
	}

	public void FetchProfile()
	{
		Debug.Log("[KiwiManager] Fecthing profile...");
		// When the scenario plugin is not ready the fetch is skipped, and because
		// FetchProfileIfNeeded has already stored the time, the next try waits a full interval.
		if(this.KiwiSubscriptionPlugin != null && ScenarioManager.Instance.IsPluginReady) //doesn't make sense to make a fetch if scenario is not ready for some reason
		{
			this.KiwiUserPlugin.FetchProfile();
		}
	}

	/// <summary>
	/// Refreshes the Unity scenario after the user plugin reports a successful profile fetch.
	/// </summary>
	private void OnFetchProfileSuccess()
	{
		Debug.Log("KiwiManager] OnFetchProfileSuccess");
		ScenarioManager.Instance.UpdateUnityScenario();
	}

	private void OnFetchProfileError()
	{
		Debug.Log("KiwiManager] OnFetchProfileError");
	}
}
