/// <summary>
/// Native account (sign-in) plugin, as LoginManager and PartnerManager use it.
/// </summary>
public interface IAccountPlugin
{
	void StartAccountFlow();

	/// <summary>
	/// Themed form of the parameterless StartAccountFlow above; StartAccountFlowFromSettings takes
	/// a theme the same way.
	/// </summary>
	void StartAccountFlow(string theme);

	void StartAccountFlowFromSettings(string theme);

	bool HasKiwiAccount();

	bool IsUserLogged();

	string GetUserEmail();

	void SignIn(string email, string password);

	void SignUp(string email, string password);

	void SignOut();

	void FetchUserAccount();

	/// <summary>
	/// Callers that leave out showLoggedScreen pass false: through this interface the default comes
	/// from this declaration, not from an implementation's own default.
	/// </summary>
	void SignInWithTokenAutomatically(bool showLoggedScreen = false);

	void ShowFeedbackSharedLoginScreen();

	void ShowTrialSubscriptionScreen();

	void FetchAccountSubscriptions();

	void SetCountry(string country);

	void SetLanguage(string language);

	void ShowOiPromotionDialog(string msisdn);
}
