/*
 * Bridges IAccountPlugin to a Java account object on Android. The constructor fetches that object
 * once through the Java class's static instance method. Every member then forwards to the Java
 * method of the matching name through AndroidJavaObject.Call, and returns its bool or string
 * result where there is one. The four start-flow methods first record the account flow as the
 * scene's pause reason and keep the screen awake, so both are set before the native flow takes
 * over. SetLanguage and ShowOiPromotionDialog check their argument before forwarding; the other
 * members pass values straight through.
 */
using UnityEngine;
using System;

public class AccountPluginAndroid : IAccountPlugin {

    /// <summary>
    /// Java-side account object used by every call; assigned once in the constructor.
    /// </summary>
    private AndroidJavaObject _accountPlugin;

    public AccountPluginAndroid(){
        AndroidJavaClass javaClass = new AndroidJavaClass ("com.syvelix.playkids.AccountPlugin");
        _accountPlugin = javaClass.CallStatic<AndroidJavaObject> ("instance");
    }

    public void StartAccountFlow () {
        // Guarded because SceneManager.Instance may be null, in which case the pause reason is
        // simply not recorded.
        if (SceneManager.Instance != null) {
            SceneManager.Instance.PauseReason = SceneManager.PauseStatus.BravaVoAccount;
        }
        // Keeps the screen from dimming while the native flow runs; none of these methods restores
        // the previous timeout.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        _accountPlugin.Call("startAccountFlow");
    }
    
	public void StartAccountFlow (String theme) {
		if (SceneManager.Instance != null) {
			SceneManager.Instance.PauseReason = SceneManager.PauseStatus.BravaVoAccount;
		}
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		_accountPlugin.Call("startAccountFlow", theme);
	}

    public void StartAccountFlowFromSettings () {
        if (SceneManager.Instance != null) {
            SceneManager.Instance.PauseReason = SceneManager.PauseStatus.BravaVoAccount;
        }
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        _accountPlugin.Call("startAccountFlowFromSettings");
    }
    
	public void StartAccountFlowFromSettings (String theme) {
		if (SceneManager.Instance != null) {
			SceneManager.Instance.PauseReason = SceneManager.PauseStatus.BravaVoAccount;
		}
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		_accountPlugin.Call("startAccountFlowFromSettings", theme);
	}

    public bool HasKiwiAccount() {
        return _accountPlugin.Call<bool>("hasKiwiAccount");
    }

    public  bool IsSubscribed() {
        return _accountPlugin.Call<bool>("isSubscribed");
    }

    public  bool IsUserLogged() {
        return _accountPlugin.Call<bool>("isUserLogged");
    }

    public string GetUserEmail() {
        return _accountPlugin.Call<string>("getUserEmail");
    }

    public string GetUserName() {
        return _accountPlugin.Call<string>("getUserName");
    }

    public void SignOut() {
        _accountPlugin.Call("signOut");
    }

    public void SignIn(string email, string password) {
        _accountPlugin.Call("signIn", email, password);
    }

    public void SignUp(string email, string password) {
        _accountPlugin.Call("signUp", email, password);
    }

    public void FetchUserAccount() {
        _accountPlugin.Call("fetchUserAccount");
    }

    public void FetchAccountToken() {
        _accountPlugin.Call("fetchAccountToken");
    }

    public void RefreshAccountToken() {
        _accountPlugin.Call("refreshAccountToken");
    }
    
    public string GetAccountToken() {
        return _accountPlugin.Call<string>("getAccountToken");
    }

    public void SignInWithTokenAutomatically(bool showLoggedScreen = false) {
        Debug.Log("[AccountPlugin] Automatically logging using token!");
        // The Java side receives the flag as text, so true arrives as "True" and false as "False",
        // the .NET Boolean.ToString forms.
        _accountPlugin.Call("signInWithTokenAutomatically", showLoggedScreen.ToString());
    }

    public void ShowFeedbackSharedLoginScreen() {
        _accountPlugin.Call("showFeedbackSharedLoginScreen");
    }

    public void ShowTrialSubscriptionScreen() {
        _accountPlugin.Call("showTrialSubscriptionScreen");
    }

    public void FetchAccountSubscriptions() {
        _accountPlugin.Call("fetchAccountSubscriptions");
    }

    public void SetCountry(string country){
        _accountPlugin.Call("setCountry", country);
    }
    
    public void SetLanguage(string language){

        // Only the first two characters go to Java, so "pt-BR" becomes "pt". Null, empty or
        // one-character input such as "e" sends "en" instead.
        if(string.IsNullOrEmpty(language) || language.Length < 2){
            _accountPlugin.Call("setLanguage", "en");
            return;
        }
        
        _accountPlugin.Call("setLanguage", language.Substring(0,2));
    }

    public void ShowOiPromotionDialog(string msisdn) {
        // A null or empty msisdn makes this a no-op, so the Java dialog is never asked for without
        // one.
        if (string.IsNullOrEmpty(msisdn)) {
            return;
        }
        _accountPlugin.Call("showOiPromotionDialog", msisdn);
    }
}
