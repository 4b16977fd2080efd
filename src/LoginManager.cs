/*
 * Scene singleton that stands between the rest of the game and the account plugin. Start creates
 * the platform's IAccountPlugin through AccountPluginFactory and registers with LocationProvider,
 * so the plugin's language follows every language change; calls made before Start find no plugin.
 * Requests go straight to the plugin, and its replies come back into the private On... handlers.
 * Those handlers log, update SubscriptionManager where subscriptions are involved, and raise the
 * public Action events. Resuming the app after loading signs in again with the stored token,
 * pushing country and language first.
 */
using UnityEngine;
using Syvelix.BravaVo;
using System;

public class LoginManager : MonoBehaviour, ILanguageChangeListener
{
    /// <summary>
    /// Raised by the matching private handlers below, carrying the plugin's message or error text.
    /// </summary>
    public Action<string> OnSignOutSuccessEvent;
    public Action<string> OnSignOutErrorEvent;
    public Action<string> OnFetchAccountSubscriptionsSuccessEvent;
    public Action<string> OnFetchAccountSubscriptionsErrorEvent;
    public Action<string> OnSignInSuccessEvent;
    public Action<string> OnSignInErrorEvent;
    public Action<string> OnSignUpSuccessEvent;
    public Action<string> OnSignUpErrorEvent;

    private static LoginManager _instance;
    private IAccountPlugin _accountPlugin;
    /// <summary>
    /// Remembered by StartAccountFlow(bool) and read later when the promotion popup opens; false
    /// until that overload has run.
    /// </summary>
    private bool _canShowParentalGate;
    private const string _lastRefreshDateKey = "LastRefreshTokenDate";
    private int _hoursBeforeRefresh = 24;


    void ILanguageChangeListener.LanguageChanged()
    {
        // Skips the update when no plugin exists yet.
        if(_accountPlugin != null) {
            _accountPlugin.SetLanguage(LocationProvider.Instance.CurrentLanguage);
        }
    }

    public static LoginManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType(typeof(LoginManager)) as LoginManager;
            return _instance;
        }
    }

    void Start()
    {
        _accountPlugin = AccountPluginFactory.Create();
        LocationProvider.Instance.RegisterLanguageChangeListener(this);
    }

    void OnDestroy()
    {
        // LocationProvider may already be gone during scene teardown, so Instance can be null
        // here.
        if (LocationProvider.Instance != null)
        {
            LocationProvider.Instance.UnregisterLanguageChangeListener(this);
        }
    }

    void OnApplicationPause(bool pause) {
        
        // Acts only on resume, and only once LoaderManager reports that loading is done.
        if (pause) return;
        if (!LoaderManager.IsLoadDone()) return;

        SignInWithTokenAutomatically(false);
    }

    bool ShouldRefreshToken()
    {
        string lastRefreshDate = PlayerPrefs.GetString (_lastRefreshDateKey);

        if (string.IsNullOrEmpty (lastRefreshDate)) {
            PlayerPrefs.SetString (_lastRefreshDateKey, System.DateTime.Now.ToString ());
            return true;
        }

        if (GetHoursFromLastRefreshDate (System.DateTime.Parse (lastRefreshDate)) >= _hoursBeforeRefresh){
            PlayerPrefs.SetString (_lastRefreshDateKey, System.DateTime.Now.ToString ());
            return true;
        }

        return false;
    }

    int GetHoursFromLastRefreshDate (DateTime lastRefreshDate) {
        DateTime currentDate = DateTime.Now;
        TimeSpan ts = currentDate.Subtract (lastRefreshDate);
        int hours = (int)ts.TotalHours;
        Debug.Log ("[LoginManager] Hours since last token refresh: " + hours);
        return hours;
    }

    public bool HasKiwiAccount()
    {
        return _accountPlugin.HasKiwiAccount();
    }

    public void StartAccountFlow(bool canShowParentalGate = true)
    {
        _canShowParentalGate = canShowParentalGate;

        if (ScenarioManager.Instance.IsOrlandoPromotion())
        {
            _accountPlugin.StartAccountFlow("playkids_passaporte_magico_template");
        }
        else
        {
            _accountPlugin.StartAccountFlow("playkids_template");
        }
    }

	public void StartAccountFlow (string theme)
	{
		// Leaves _canShowParentalGate alone, so the value from the last bool-overload call stays
		// in effect.
		_accountPlugin.StartAccountFlow(theme);
	}

	public void StartAccountFlowFromSettings () {
        if (ScenarioManager.Instance.IsOrlandoPromotion())
        {
            _accountPlugin.StartAccountFlowFromSettings("playkids_passaporte_magico_template");
        }
        else
        {
            _accountPlugin.StartAccountFlowFromSettings("playkids_template");
        }
    }
    
	public void StartAccountFlowFromSettings (string theme)  {
		_accountPlugin.StartAccountFlowFromSettings(theme);
    }
    
    public void FetchKiwiAccount()
    {
        _accountPlugin.FetchUserAccount();
    }

    public string GetUserEmail()
    {
        return _accountPlugin.GetUserEmail();
    }

    public void SignOut()
    {
        _accountPlugin.SignOut();
        // Clears the account subscription right away, without waiting for the plugin's sign-out
        // reply.
        SubscriptionManager.Instance.SetAccountSubscription(""); //well they don't have it anymore 
    }

    public void FetchAccountSubscriptions()
    {
        // Skipped only when a ScenarioManager exists and says unified login is off; with no
        // ScenarioManager, the fetch goes ahead.
        if(IsUnifiedLoginDisabled()) {
            Debug.Log ("[LoginManager] Unified login disabled.");
            return;
        }

        _accountPlugin.FetchAccountSubscriptions();
    }

    public static bool IsEmailValid(string email)
    {
        return email != null && System.Text.RegularExpressions.Regex.IsMatch(email, @"^[\w!#$%&'*+\-/=?\^_`{|}~]+(\.[\w!#$%&'*+\-/=?\^_`{|}~]+)*@((([\-\w]+\.)+[a-zA-Z]{2,4})|(([0-9]{1,3}\.){3}[0-9]{1,3}))$");
    }

    public static bool IsPasswordValid(string password)
    {
        // Both bounds are inclusive and come from SignInBluePopup; null returns false.
        return password != null && password.Length >= SignInBluePopup.MinPasswordLength && password.Length <= SignInBluePopup.MaxPasswordLength;
    }

    /// <summary>
    /// The plugin answers through OnSignInSuccess or OnSignInError.
    /// </summary>
    public void SignIn(string email, string password)
    {
        _accountPlugin.SignIn(email, password);
    }

    /// <summary>
    /// The plugin answers through OnSignUpSuccess or OnSignUpError.
    /// </summary>
    public void SignUp(string email, string password)
    {
        _accountPlugin.SignUp(email, password);
    }

    private void OnSignInSuccess(string message)
    {
        Debug.Log("[LoginManager] OnSignInSuccess: " + message);
        OnSignInSuccessEvent.Fire(message);
    }

    private void OnSignInError(string error)
    {
        Debug.Log("[LoginManager] OnSignInError: " + error);
        OnSignInErrorEvent.Fire(error);
    }

    private void OnSignUpSuccess(string message)
    {
        Debug.Log("[LoginManager] OnSignUpSuccess: " + message);
        OnSignUpSuccessEvent.Fire(message);
    }

    private void OnSignUpError(string error)
    {
        Debug.Log("[LoginManager] OnSignUpError: " + error);
        OnSignUpErrorEvent.Fire(error);
    }

    private void OnSignOutSuccess(String message)
    {
        OnSignOutSuccessEvent.Fire(message);

        Debug.Log("[LoginManager] SignOutSuccess: " + message);
    }

    private void OnSignOutError(String error)
    {
        Debug.Log("[LoginManager] SignOutError: " + error);
    }

    private void OnFetchAccountSubscriptionsSuccess(string message)
    {
        Debug.Log("[LoginManager] OnFetchAccountSubscriptionsSuccess: " + message);
        // The reply is passed to SubscriptionManager before the event fires, so handlers already
        // see the updated subscription.
        SubscriptionManager.Instance.SetAccountSubscription(message);
        OnFetchAccountSubscriptionsSuccessEvent.Fire(message);
    }

    private void OnFetchAccountSubscriptionsError(String error)
    {
        Debug.Log("[LoginManager] OnFetchAccountSubscriptionsError: " + error);
        OnFetchAccountSubscriptionsErrorEvent.Fire(error);
    }


    public void ShowFeedbackSharedLoginScreen()
    {
        _accountPlugin.ShowFeedbackSharedLoginScreen();
    }

    public void SignInWithTokenAutomatically(bool showFeedbackSharedLoginScreen)
    {
        // Country and language are pushed first, so the plugin has both before the token sign-in
        // starts; requires a content location to be set.
        _accountPlugin.SetCountry(LocationProvider.Instance.CurrentContentLocation.LocationCode);
        _accountPlugin.SetLanguage(LocationProvider.Instance.CurrentLanguage);
        _accountPlugin.SignInWithTokenAutomatically(showFeedbackSharedLoginScreen);
    }

    private bool IsUnifiedLoginDisabled()
    {
        return ScenarioManager.Instance != null && ScenarioManager.Instance.IsUnifiedLoginDisabled();
    }

    public void OnNotifyExistenceOfLocalAccountSubscription(string sku)
    {
        Debug.Log("[LoginManager] OnNotifyExistenceOfLocalAccountSubscription: " + sku);
        SubscriptionManager.Instance.SetAccountSubscription(sku);
    }

    public void OnAccountFlowFinishedSuccessfuly()
    {
        Debug.Log("[LoginManager] OnAccountFlowFinishedSuccessfuly");
        // Opens the trial screen for users who are not subscribed and not in the promotion.
        // Otherwise it takes the popup path, which checks both conditions again.
        if (!SubscriptionManager.Instance.Subscribed && !ScenarioManager.Instance.IsOrlandoPromotion())
        {
            _accountPlugin.ShowTrialSubscriptionScreen();
        }
        else
        {
            ShowOrlandoPromotionPopup();
        }
    }

    private void ShowOrlandoPromotionPopup()
    {
        // The popup appears only when the promotion is active and the user is subscribed; for
        // example, a subscribed user outside the promotion gets neither screen.
        if(ScenarioManager.Instance.IsOrlandoPromotion() && SubscriptionManager.Instance.Subscribed)
        {
            WindowsManager.Instance.ShowOrlandoHotsitePromotionPopup(_canShowParentalGate);
            Syvelix.BravaVo.OrlandoPromotionAnalytics.AccountCreatedEvent accountCreated = 
                new Syvelix.BravaVo.OrlandoPromotionAnalytics.AccountCreatedEvent();
            accountCreated.Log();
        }
    }

    public bool IsUserLogged()
    {
        return _accountPlugin.IsUserLogged();
    }
}
