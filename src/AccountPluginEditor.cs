/*
 * Implements IAccountPlugin with no native side. The flow, sign-in, fetch and setter methods do
 * nothing, queries return fixed values, and ShowOiPromotionDialog only logs when given a non-empty
 * msisdn.
 */
using UnityEngine;
using System;

public class AccountPluginEditor : IAccountPlugin {

    public void StartAccountFlow () {}
	public void StartAccountFlow (String theme) {}
    public void StartAccountFlowFromSettings () {}
	public void StartAccountFlowFromSettings (String theme) {}

    public void SignOut() {}

    public void SignIn(string email, string password) {}

    public void SignUp(string email, string password) {}

    public void FetchUserAccount() {}

    public void FetchAccountToken() {}

    public void RefreshAccountToken() {}
    
    public bool HasKiwiAccount() {
        return false;
    }

    public string GetUserEmail() {return "user@mail.example";}

    public string GetUserName() {return "UserName";}

    public string GetAccountToken() {return "123456";}

    public void SignInWithTokenAutomatically(bool showLoggedScreen = false) {}

    public void ShowFeedbackSharedLoginScreen() {}

    public void ShowTrialSubscriptionScreen() {}
    
    public  bool IsSubscribed(){
        return false;
    }
    
    /// <summary>
    /// Reports a logged-in user while HasKiwiAccount and IsSubscribed report false, so the code
    /// paths for a logged user without a subscription are the ones that run here.
    /// </summary>
    public  bool IsUserLogged() {
        return true;
    }
    
    public void FetchAccountSubscriptions() {}

    public void SetCountry(string country){
    }
    
    public void SetLanguage(string language){
    }

    public void ShowOiPromotionDialog(string msisdn) {
        if (string.IsNullOrEmpty(msisdn)) {
            return;
        }
        Debug.Log ("[AccountPlugin] Showing Oi Promotion Dialog with msisdn: " + msisdn);
    }
}
