/*
 * Wraps an Android Java plugin for carrier subscriptions driven by a phone number and a PIN code,
 * and exposes it as a singleton that persists across scenes. Awake records the instance and, on
 * Android only, fetches the Java plugin object through its static instance method. The public
 * request methods forward to that object and return early on other platforms. Results come back
 * through the private callback methods, which log, sometimes update SubscriptionManager or show
 * popups, and raise the matching public Action. A failed pending subscription holds back its popup
 * through a coroutine until WorldManager reports that the world has started.
 */
using System;
using UnityEngine;
using System.Reflection;
using System.Collections;

public class KiwiPurchaseCybenoArManager : MonoBehaviour
{
	/// <summary>
	/// Subscribers attach handlers to these Actions; each one is raised by the callback method of
	/// matching name below.
	/// </summary>
	public Action subscriptionPinCodeTimeOutEvent;
	public Action subscriptionCreatedEvent;
	public Action subscriptionRestoredEvent;
	public Action subscriptionPendingEvent;
	public Action<string> subscriptionErrorEvent;
	public Action cancellationSuccessEvent;
	public Action<string> cancellationErrorEvent;
	public Action cancellationPendingEvent;

	private static KiwiPurchaseCybenoArManager _instance;
	/// <summary>
	/// Set only in Awake on Android and left null on other platforms, which is why the request
	/// methods check the platform first.
	/// </summary>
	private AndroidJavaObject _plugin;
	
	public static KiwiPurchaseCybenoArManager Instance
    {
		get
		{
		    // If Awake has not run yet, the first access searches the loaded scene; the result can
		    // still be null, in which case the caller gets null and a warning is logged.
		    if(_instance == null)
			{
                _instance = (KiwiPurchaseCybenoArManager) FindObjectOfType(typeof (KiwiPurchaseCybenoArManager));

	             if (_instance == null) 
                    Debug.LogWarning("KiwiPurchaseCybenoArManager instance not found !!");
			}

		    return _instance;
		}
	}
	
	private void Awake ()
	{
        DontDestroyOnLoad(this);

		// Assigned unconditionally, so an instance that wakes later replaces an earlier one as the
		// singleton.
		_instance = this;
		
		//ignore if the current platform is not Android
		if (Application.platform != RuntimePlatform.Android)
			return;
			
		//obtain the reference for the plugin object
		using (var pluginClass = new AndroidJavaClass("com.syvelix.playkids.KiwiPurchaseCybenoArPlugin"))
			_plugin = pluginClass.CallStatic<AndroidJavaObject> ("instance");
	}

	public void SubscribeWithAuthentication(string sku ,string msisdn, int pinCodeTimeout)
	{
		//Ignore if the current platform is not Android
		if (Application.platform != RuntimePlatform.Android)
			return;

		// The Java method takes the timeout as a string, so 30 is passed as "30".
		_plugin.Call("subscribeWithAuthentication", sku, msisdn, Convert.ToString(pinCodeTimeout));
	}

	public void SubscribeWithPincode(string pinCode)
	{
		//Ignore if the current platform is not Android
		if (Application.platform != RuntimePlatform.Android)
			return;

		_plugin.Call("subscribeWithPincode", pinCode);
	}

	public void CancelSubscription()
	{
		//Ignore if the current platform is not Android
		if (Application.platform != RuntimePlatform.Android)
			return;

		Debug.Log("CancelSubscription");
		_plugin.Call("cancelSubscription");
	}

	public bool IsCancellable()
	{
		// There is no platform check here, so callers must call this only on Android, where
		// _plugin has been set.
		return _plugin.Call<bool>("isCancellable");
	}

	public void CheckPendingCancellation()
	{
		//Ignore if the current platform is not Android
		if (Application.platform != RuntimePlatform.Android)
			return;

		_plugin.Call("checkPendingCancellation");
	}

	public void CheckPendingSubscription()
	{
		//Ignore if the current platform is not Android
		if (Application.platform != RuntimePlatform.Android)
			return;
		
		_plugin.Call("checkPendingSubscription");
	}

	//receive callbacks

	private void SubscriptionPinCodeTimeOut()
	{
		Debug.LogWarning("KiwiPurchaseCybenoArManager - SubscribePinCodeTimeOut");
		subscriptionPinCodeTimeOutEvent.Fire();
	}

	private void SubscriptionCreated()
	{
		Debug.LogWarning("KiwiPurchaseCybenoArManager - " + MethodBase.GetCurrentMethod().Name);
		subscriptionCreatedEvent.Fire();
	} 

	private void SubscriptionRestored()
	{
		Debug.LogWarning("KiwiPurchaseCybenoArManager - " + MethodBase.GetCurrentMethod().Name);
		subscriptionRestoredEvent.Fire();
	}

	private void SubscriptionPending()
	{
		Debug.LogWarning("KiwiPurchaseCybenoArManager - " + MethodBase.GetCurrentMethod().Name);
		subscriptionPendingEvent.Fire();
	}

	private void SubscriptionError(string error)
	{
		Debug.LogWarning("KiwiPurchaseCybenoArManager - " + MethodBase.GetCurrentMethod().Name);
		subscriptionErrorEvent.Fire(error);
	}

	private void CancellationSuccess()
	{
		Debug.LogWarning("KiwiPurchaseCybenoArManager - " + MethodBase.GetCurrentMethod().Name);
		cancellationSuccessEvent.Fire();
	}

	private void CancellationError(string error)
	{
		Debug.LogWarning("KiwiPurchaseCybenoArManager - " + MethodBase.GetCurrentMethod().Name);
		cancellationErrorEvent.Fire(error);
	}

	private void CancellationPending()
	{
		Debug.LogWarning("KiwiPurchaseCybenoArManager - " + MethodBase.GetCurrentMethod().Name);
		// The pending state is recorded before the event fires, so handlers already see it in
		// SubscriptionManager.
		SubscriptionManager.Instance.SetCancellationPending();
		cancellationPendingEvent.Fire();
	}

	private void SubscribePendingSuccess(String sku)
	{
		SubscriptionManager.Instance.SetSubscribed(SubscriptionType.Carrier, sku);
	}

	private void CancellationPendingSuccess()
	{
		SubscriptionManager.Instance.SetCancellationFinished();

		string title = LocationProvider.Instance.GetString("AlertPopupOneButtonSubscriptionCancelledTitle");
		DateTime expirationDate = SubscriptionManager.Instance.GetOfflineToleranceDate();
		string button = LocationProvider.Instance.GetString("OK");
		// The localized format string receives day, month and year as arguments 0, 1 and 2; an
		// offline tolerance date of 5 March passes 5, then 3, then the year.
		string message = string.Format(LocationProvider.Instance.GetString("SmtCancellationMsgKey"), expirationDate.Day, expirationDate.Month, expirationDate.Year);
		WindowsManager.Instance.ShowAlertPopupOneButtonResolvedText(title, message, button);
	}

	private void CancellationPendingError()
	{
		// Both pending-cancellation outcomes, success and error, call SetCancellationFinished
		// before showing their popup.
		SubscriptionManager.Instance.SetCancellationFinished();

		string title = LocationProvider.Instance.GetString("AlertPopupOneButtonSubscriptionErrorTitle");
		string button = LocationProvider.Instance.GetString("OK");
		string message = LocationProvider.Instance.GetString("AlertPopupOneButtonSubscriptionErrorMsg");
		WindowsManager.Instance.ShowAlertPopupOneButtonResolvedText(title, message, button);
	}

	private void SubscribePendingFailed()
	{
		SubscriptionManager.Instance.SetUnsubscribed();
		
		// The popup waits until the world has started, and its button opens the shop cart through
		// ScenarioManager.
		StartCoroutine(WaitForWorldToCall(delegate {

			WindowsManager.Instance.ShowMessagePopup(LocationProvider.Instance.GetString("KiwiSubscriptionFailedTitle"), LocationProvider.Instance.GetString("KiwiPendingSubscriptionFailedMessage"),
			                                         delegate {
				ScenarioManager.Instance.HandleOnClickShopCartButton();
			});
		}));
	}

	private IEnumerator WaitForWorldToCall(System.Action actionToCall)
	{
		// Polls once per frame; the action runs a single time once WorldStarted becomes true, and
		// not at all while it stays false.
		while(!WorldManager.WorldStarted())
		{
			yield return null;
		}

		actionToCall.Fire();
	}

}
