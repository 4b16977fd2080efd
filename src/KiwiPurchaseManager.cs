/*
 * Bridges the game to an Android purchase plugin for carrier subscriptions. Awake registers the
 * instance and keeps it across scene loads. On Android only, Awake also fetches the plugin object
 * that the action methods forward to; on other platforms those methods return without doing
 * anything. Results come back through the public callback methods, which log them and relay them
 * to whichever delegates other code has assigned. The pending-subscription callbacks are the
 * exception: they update SubscriptionManager directly and, on failure, hold a popup until the
 * world has started.
 */
using UnityEngine;
using System.Collections;
using Prime31;

public class KiwiPurchaseManager : MonoBehaviour
{
	// SYMETIX
	public const string SymetixSku = "com.syvelix.playkids.sbs.symetix.1";
	public const string SymetixCarrierId = "9";
	public const int SymetixCountryCode = 52;

	/// <summary>
	/// Set in Awake or found lazily by Instance, and shared with every caller through that static
	/// property.
	/// </summary>
	private static KiwiPurchaseManager _instance;
	
	/// <summary>
	/// These are plain delegate fields rather than C# events, so any holder of the instance can
	/// assign, chain or clear them; each relay method checks for null before invoking.
	/// </summary>
	public System.Action subscribePinCodeTimeOutEvent;
	
	public System.Action subscriptionCreatedEvent; // e.g., user subscripbed
	public System.Action subscriptionRestoredEvent; // e.g., user subscription restored (first login)
	public System.Action<string> subscriptionErrorEvent;
	public System.Action subscriptionCancelSuccessEvent;
	public System.Action<string> subscriptionCancelErrorEvent;

	//Phone number
	public System.Action<string> retrieveSMTPhoneNumberSuccessEvent;
	public System.Action retrieveSMTPhoneNumberErrorEvent;
	
	//Carrier Id
	public System.Action<string> retrieveCarrierIdSuccessEvent;
	public System.Action<string> retrieveCarrierIdErrorEvent;
	
	//Validate partner subscription
	public System.Action validatePartnerSubscriptionSuccessEvent;
	public System.Action<string> validatePartnerSubscriptionErrorEvent;
	public System.Action validatePartnerSubscriptionNoNetworkEvent;
	
	/// <summary>
	/// Stays null off Android; every method that uses it first returns on non-Android platforms,
	/// which keeps these calls from dereferencing null.
	/// </summary>
	private AndroidJavaObject _plugin;

	public static KiwiPurchaseManager Instance
	{
		get
		{
			if (_instance == null )
			{
				// Searches the loaded scene when Awake has not yet run; if no component exists,
				// callers receive null after the warning.
				_instance = FindObjectOfType(typeof(KiwiPurchaseManager)) as KiwiPurchaseManager;
			
				if (_instance == null )
				{
					Debug.LogWarning ("KiwiPurchaseManager instance not found !!");	
				}
			}
			
			return _instance;
		}
	}
	
	void Awake() 
	{
		DontDestroyOnLoad( this );
		// Overwrites any earlier value, so if two components exist, the one that awoke last
		// becomes Instance.
		_instance = this;

		if( Application.platform != RuntimePlatform.Android ) 
		{
			return;
		}
		
		using(var pluginClass = new AndroidJavaClass("com.syvelix.playkids.KiwiPurchasePlugin"))
		{
			// The Java class's static instance method supplies the object; the using block
			// disposes only the class wrapper, and the returned object is kept in _plugin.
			_plugin = pluginClass.CallStatic<AndroidJavaObject>("instance");
		}
	}

	// Events triggered by android
	public void SubscribePinCodeTimeOut()
	{
		Debug.LogWarning("KiwiPurchaseManager - SubscribePinCodeTimeOut");
		
		if (subscribePinCodeTimeOutEvent != null)
		{
			subscribePinCodeTimeOutEvent.fire();
		}
	}

	public void SubscriptionCreated()
	{
		Debug.LogWarning("KiwiPurchaseManager - SubscriptionCreated" );
		if(subscriptionCreatedEvent != null)
		{
			subscriptionCreatedEvent.fire();
		}
	}

	public void SubscriptionRestored()
	{
		Debug.LogWarning("KiwiPurchaseManager - SubscriptionRestored" );
		if(subscriptionRestoredEvent != null)
		{
			subscriptionRestoredEvent.fire();
		}
	}

	public void SubscriptionError(string error)
	{
		Debug.LogWarning("KiwiPurchaseManager - SubscriptionError");
		if(subscriptionErrorEvent != null)
		{
			// The string-carrying relays invoke their delegate directly after the same null check.
			subscriptionErrorEvent(error);
		}
	}

	public void SubscriptionCancelSuccess()
	{
		Debug.LogWarning("KiwiPurchaseManager - SubscriptionCancelSuccess" );
		if(subscriptionCancelSuccessEvent != null)
		{
			subscriptionCancelSuccessEvent.fire();
		}
	}

	public void SubscriptionCancelError(string error)
	{
		Debug.LogWarning("KiwiPurchaseManager - SubscriptionCancelError");
		if(subscriptionCancelErrorEvent != null)
		{
			subscriptionCancelErrorEvent(error);
		}
	}
	
	//Phone number
	public void RetrieveSMTPhoneNumberSuccess(string phone)
	{
		Debug.LogWarning("KiwiPurchaseManager - RetrieveSMTPhoneNumberSuccess" ); 

		if (retrieveSMTPhoneNumberSuccessEvent != null)
		{
			retrieveSMTPhoneNumberSuccessEvent(phone);
		}
	}
	
	public void RetrieveSMTPhoneNumberError()
	{
		Debug.LogWarning("KiwiPurchaseManager - RetrieveSMTPhoneNumberError" );
		
		if(retrieveSMTPhoneNumberErrorEvent != null)
		{
			retrieveSMTPhoneNumberErrorEvent.fire();
		}
	}
	
	// Actions 
	public void SubscribeWithAuthentication(string sku, string carrierId, string msisdn, int pinCodeTimeout)
	{
		if( Application.platform != RuntimePlatform.Android )
		{
			return;
		}

		Debug.Log("SubscribeWithAuthentication - sku: " + sku + ", carrierId: " + carrierId + ", msisdn: " + msisdn + ", pinCodeTimeout: " + pinCodeTimeout );		
		// The timeout is sent as text, so 60 reaches the plugin as "60"; all four arguments cross
		// as strings.
		_plugin.Call( "subscribeWithAuthentication", sku, carrierId, msisdn, System.Convert.ToString(pinCodeTimeout) );
	}
	
	public void SubscribeWithPincode(string pinCode)
	{
		if( Application.platform != RuntimePlatform.Android )
		{
			return;
		}

		Debug.Log("SubscribeWithPincode");
		_plugin.Call( "subscribeWithPincode", pinCode );
	}
	
	public void CancelSubscription()
	{
		if( Application.platform != RuntimePlatform.Android )
		{
			return;
		}

		Debug.Log("CancelSubscription");
		_plugin.Call( "cancelSubscription" );
	}

	// === NEW SYMETIX (SMT)
	public IEnumerator WaitAndCall(System.Action action)
	{
		// WaitForSeconds follows scaled time, so the two-second delay stretches if Time.timeScale
		// is lowered.
		yield return new WaitForSeconds(2.0f);

		action.Fire();
	}
	
	/// <summary>
	/// Same delay as the overload above, but this one passes one argument and skips the call when
	/// the delegate is null.
	/// </summary>
	public IEnumerator WaitAndCall(System.Action<string> action, string arg)
	{
		yield return new WaitForSeconds(2.0f);
		if (action != null) action(arg);
	}

	public void SubscribeBySmt()
	{
		if( Application.platform != RuntimePlatform.Android )
		{
			return;
		}

		Debug.Log("SubscribeBySmt");
		// SMT subscribe and cancel always use the Symetix SKU and carrier ID constants, never
		// caller-supplied values.
		_plugin.Call( "subscribeBySmt" , KiwiPurchaseManager.SymetixSku, KiwiPurchaseManager.SymetixCarrierId);
	}
	
	public void CancelSubscriptionBySmt()
	{
		if( Application.platform != RuntimePlatform.Android )
		{
			return;
		}

		Debug.Log("CancelSubscriptionBySmt");
		// Uses the same constants as SubscribeBySmt, so the cancellation targets the same SKU and
		// carrier.
		_plugin.Call( "cancelSubscriptionBySmt" , KiwiPurchaseManager.SymetixSku, KiwiPurchaseManager.SymetixCarrierId);
	}
	
	public void RetrieveSmtPhoneNumber(string carrierId)
	{
		if( Application.platform != RuntimePlatform.Android )
		{
			return;
		}

		Debug.Log("RetrieveSmtPhoneNumber");
		// Nothing is returned here; any outcome comes back later through the callback methods.
		_plugin.Call("retrieveSmtPhoneNumber", carrierId);
	}
	
	public void RetrieveCarrierId(string phoneNumber)
	{
		if( Application.platform != RuntimePlatform.Android )
		{
			return;
		}
		
		_plugin.Call("retrieveCarrierId", phoneNumber);
	}
	
	public void ValidatePartnerSubscription(string sku, string msisdn, long carrierId)
	{
		if( Application.platform != RuntimePlatform.Android )
		{
			return;
		}
		
		Debug.Log("[KiwiPurchaseManager] ValidatePartnerSubscription");
		// Unlike the other plugin calls, the carrier ID crosses as a long rather than a string.
		_plugin.Call("validatePartnerSubscription", sku, msisdn, carrierId);
	}
	
	// === Callbacks ===
	public void SubscribePendingSuccess(string sku)
	{
		// Records the subscription directly as Carrier type for the reported SKU; no delegate
		// field is raised for this outcome.
		SubscriptionManager.Instance.SetSubscribed(SubscriptionType.Carrier, sku);
	}
	
	public void SubscribePendingFailed()
	{
		// Subscription state is cleared at once, while the popup below waits for the world to
		// start.
		SubscriptionManager.Instance.SetUnsubscribed();

		System.Action showFailed = () =>
		{
			// The popup's callback hands the player to the shop cart handler, giving a route back
			// to subscribing.
			WindowsManager.Instance.ShowMessagePopup(LocationProvider.Instance.GetString("KiwiSubscriptionFailedTitle"),
								LocationProvider.Instance.GetString("KiwiPendingSubscriptionFailedMessage"),
									() => ScenarioManager.Instance.HandleOnClickShopCartButton());
		};
		
		this.StartCoroutine(WaitForWorldToCall(showFailed));
	}
	
	public void RetrieveCarrierIdSuccess(string carrierId)
	{
		if(retrieveCarrierIdSuccessEvent != null)
		{
			retrieveCarrierIdSuccessEvent(carrierId);
		}
	} 
	
	public void RetrieveCarrierIdError(string error)
	{
		if(retrieveCarrierIdErrorEvent != null)
		{
			retrieveCarrierIdErrorEvent(error);
		}
	}
	
	public void ValidatePartnerSubscriptionSuccess()
	{
		if(validatePartnerSubscriptionSuccessEvent != null)
		{
			validatePartnerSubscriptionSuccessEvent.fire();
		}
	}
	
	public void ValidatePartnerSubscriptionError(string error)
	{
		if(validatePartnerSubscriptionErrorEvent != null)
		{
			validatePartnerSubscriptionErrorEvent(error);
		}
	}
	
	public void ValidatePartnerSubscriptionNoNetwork()
	{
		if(validatePartnerSubscriptionNoNetworkEvent != null)
		{
			validatePartnerSubscriptionNoNetworkEvent.fire();
		}
	}

	/// <summary>
	/// Polls once per frame until WorldManager reports the world has started, so an action queued
	/// earlier runs on the first frame after that. The action never runs if the world never starts
	/// or this object is destroyed first.
	/// </summary>
	IEnumerator WaitForWorldToCall(System.Action actionToCall)
	{
		// Wait for world to exists
		while(!WorldManager.WorldStarted())
		{
			yield return null;
		}
		
		actionToCall.Fire();
	}
}
