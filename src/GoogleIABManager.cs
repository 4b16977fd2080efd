/*
 * Bridges to a Java billing plugin object: outgoing calls go through the lazily created Plugin,
 * and results come back through public single-string methods that parse JSON and raise static
 * events. Off Android, Init and QueryInventory return at once and AreSubscriptionsSupported
 * reports false. PurchaseProduct shows a full-screen wait popup that purchaseSucceeded and
 * purchaseFailed hide. A success also clears AnalyticsManager's NativePopupFlow, fires
 * purchaseSucceededEvent and runs the Orlando promotion flow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Prime31;

public class GoogleIABManager : MonoBehaviour
{
	private const string GooglePlayWaitingPopupTitle = "GooglePlayWaitingPopupTitle";
	private const string GooglePlayWaitingPopupMessage = "GooglePlayWaitingPopupMessage";
	
	/// <summary>
	/// Static, so the Java object is created once and shared by every instance of this component.
	/// </summary>
	private static AndroidJavaObject _plugin;
	private static GoogleIABManager _instance;
	public static Action<KiwiSubscription> purchaseSucceededEvent;
	public static Action<string> purchaseFailedEvent;
	
	private FullScreenWaitPopup _waitingPopup;

	#region events

	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;
	
	#endregion
	
	
	/// <summary>
	/// Found with FindObjectOfType on first use and cached; gives null when no active
	/// GoogleIABManager exists.
	/// </summary>
	public static GoogleIABManager Instance
	{
		get { 
			if (_instance == null)
				_instance = (GoogleIABManager)FindObjectOfType(typeof(GoogleIABManager));

			return _instance; 
		}
	}

	
	
	AndroidJavaObject Plugin
	{
		get	{
			// The AndroidJavaClass is disposed after use, while the object returned by its static
			// "instance" call is kept.
			if (_plugin == null)
			{
				using( var pluginClass = new AndroidJavaClass( "com.syvelix.playkids.GoogleIABPlugin" ) )
					_plugin = pluginClass.CallStatic<AndroidJavaObject>( "instance" );
			}
			
			return _plugin;
		}
	}


	void Awake()
	{
		DontDestroyOnLoad( this );
	}
	
	
	public void Init( bool shouldEnableLogging )
	{	
		if(Application.platform != RuntimePlatform.Android){
			return;
		}
		Plugin.Call( "init", shouldEnableLogging );
	}
	

	public bool AreSubscriptionsSupported()
	{
		if(Application.platform != RuntimePlatform.Android){
			return false;
		}
		return Plugin.Call<bool>( "areSubscriptionsSupported" );
	}

	
	public void QueryInventory()
	{
		if(Application.platform != RuntimePlatform.Android){
			return;
		}
		Plugin.Call( "queryInventory" );
	}
	

	public void PurchaseProduct( string sku )
	{
		PurchaseProduct( sku, string.Empty );
	}
	
	/// <summary>
	/// Coroutine that after 3 seconds feeds a fixed JSON purchase, with zero price and dates, into
	/// purchaseSucceeded.
	/// </summary>
	private System.Collections.IEnumerator FakePurchaseResult ()
	{
		yield return new WaitForSeconds (3f);
		
		string kiwiPurchaseJson = "{\"id\": 0, \"sku\": \"com.syvelix.playkids.xyz\", \"externalTransactionId\": \"externalTransactionId\", \"price\": 0, \"currencyCode\": \"$\", \"createdAsTrial\": false, \"trialDurationInDays\": 0, \"activatedAt\": 0,\"expiresAt\": 0}";
		
		Instance.purchaseSucceeded(kiwiPurchaseJson);
	}
	
	
	private void PurchaseProduct( string sku, string developerPayload )
	{
		// Shown before the platform check, so the popup also appears off Android.
		ShowWaitingPopup ();
		
		if(Application.platform != RuntimePlatform.Android){
						return;
		}

		Plugin.Call( "purchaseProduct", sku, developerPayload );
	}
	

	public void billingSupported( string empty )
	{
		billingSupportedEvent.fire();
	}


	public void billingNotSupported( string error )
	{
		billingNotSupportedEvent.fire( error );
	}

	public void queryInventorySucceeded( string json )
	{
		if( queryInventorySucceededEvent != null )
		{
			var dict = json.dictionaryFromJson();
			// Expects a "purchases" list in the payload; it is parsed only when a listener exists.
			queryInventorySucceededEvent( GooglePurchase.fromList( dict["purchases"] as List<object> ) );
		}
	}
	
	public void queryInventoryFailed( string error )
	{
		queryInventoryFailedEvent.fire( error );
	}

	public void purchaseCompleteAwaitingVerification( string json )
	{
		if( purchaseCompleteAwaitingVerificationEvent != null )
		{
			var dict = json.dictionaryFromJson();
			// Both keys are read with the dictionary indexer, so a payload missing either throws
			// KeyNotFoundException.
			var purchaseData = dict["purchaseData"].ToString(); 
			var signature = dict["signature"].ToString();

			purchaseCompleteAwaitingVerificationEvent( purchaseData, signature );
		}
	}

	public void purchaseSucceeded( string json )
	{
		// Parses even with no listener. NativePopupFlow is set false before listeners run, and the
		// popup is hidden and the promotion flow started after them.
		var dict = json.dictionaryFromJson();
		KiwiSubscription subscription = new KiwiSubscription(dict);
		if (AnalyticsManager.Instance.NativePopupFlow) {
			AnalyticsManager.Instance.NativePopupFlow = false;
		}
		purchaseSucceededEvent.Fire(subscription);
		HideWaitingPopup();

		StartOrlandoPromotionFlow ();
	}
    /// <summary>
    /// Same branching as the CarrierIABManager version: the account flow and two analytics events
    /// for a logged-out user, the hotsite popup for a logged-in one, and nothing outside the
    /// promotion.
    /// </summary>
    private void StartOrlandoPromotionFlow()
    {
		if (ScenarioManager.Instance.IsOrlandoPromotion ()) 
		{
			if(!LoginManager.Instance.IsUserLogged()) 
			{
				LoginManager.Instance.StartAccountFlow (false);
				new Syvelix.BravaVo.OrlandoPromotionAnalytics.AccountOpenedEvent ().Log ();
				new Syvelix.BravaVo.OrlandoPromotionAnalytics.PurchaseSuccessEvent ().Log ();
			} else 
			{
				WindowsManager.Instance.ShowOrlandoHotsitePromotionPopup (false);
			}
		} 
    }

	public void purchaseFailed( string error )
	{
		Debug.Log ("[GoogleIABManager] purchaseFailed: " + error);

		// A user cancel keeps NativePopupFlow set: an error containing "User canceled" skips the
		// reset, and any other error clears it.
		if (AnalyticsManager.Instance.NativePopupFlow && (!error.Contains("User canceled"))) {
			AnalyticsManager.Instance.NativePopupFlow = false;
		}
		purchaseFailedEvent.fire( error );
		HideWaitingPopup();
	}

	public void consumePurchaseSucceeded( string json )
	{
		if( consumePurchaseSucceededEvent != null )
			consumePurchaseSucceededEvent( new GooglePurchase( json.dictionaryFromJson() ) );
	}

	public void consumePurchaseFailed( string error )
	{
		consumePurchaseFailedEvent.fire( error );
	}

	private void ShowWaitingPopup ()
	{
		// The close callback clears the field, so HideWaitingPopup skips a popup that has already
		// closed.
		_waitingPopup = WindowsManager.Instance.ShowFullScreenWaitPopup (delegate() {
				_waitingPopup = null;
		});
	}

	
	private void HideWaitingPopup ()
	{
		Debug.Log ("[GoogleIABManager] HideWaitingPopup");
		// Hide does not clear the field here; clearing is left to the callback given in
		// ShowWaitingPopup.
		if(_waitingPopup != null){
			_waitingPopup.Hide (); 
		}
	}
}
