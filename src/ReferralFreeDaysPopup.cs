/*
 * Runs a referral popup that hands each share button press to the current AReferralFreeDaysState.
 * SetupPopup registers the click handlers and chooses the starting state from PlayerPrefs: a
 * stored name leads to the award bar state, no name to the name input state. Exit unregisters the
 * same handlers. The help link opens a support article chosen by the system language.
 */
using System.Collections;
using UnityEngine;

public class ReferralFreeDaysPopup : AbstractPopup
{
	/// <summary>
	/// PlayerPrefs key shared by SavePlayerPrefs, GetUserName and the starting-state choice in
	/// SetupPopup.
	/// </summary>
	private static string INPUT_NAME_KEY = "ReferralFreeDaysName";

	public Clickable 		_quitButton;
	public Clickable 		_facebookButton;
	public Clickable 		_twitterButton;
	public Clickable 		_whatsAppButton;
	public Clickable 		_smsButton;
	public Clickable 		_helpLink;
	
	public UIInput			_nameInputField;
	public GameObject 		_inputFieldAnchor;
	public GameObject 		_awardBarAnchor;
	public UIProgressBar	_awardProgressBar;
	
	private AReferralFreeDaysState _state;
	
	public int GetDaysWon()
	{
		return BranchManager.Instance.GetConsumedCredits();
	}
	
	public override IEnumerator Init()
	{
		yield return null;
	}
	
	public void SetupPopup()
	{		
		_quitButton.AddMethodToCallOnClick(Close);
		_facebookButton.AddMethodToCallOnClick(OnFacebookPressed);
		_twitterButton.AddMethodToCallOnClick(OnTwitterPressed);
		_whatsAppButton.AddMethodToCallOnClick(OnWhatsAppPressed);
		_smsButton.AddMethodToCallOnClick(OnSMSPressed);
		_helpLink.AddMethodToCallOnClick(OnHelpLinkPressed);
		
		var userName = PlayerPrefs.GetString(INPUT_NAME_KEY);
		if (!string.IsNullOrEmpty(userName))
		{
			ChangeState(new ReferralAwardBarState());
		}
		else
		{
			ChangeState(new ReferralInputNameState());
		}
	}

	public override IEnumerator Exit()
	{
		_quitButton.RemoveMethodToCallOnClick(Close);
		_facebookButton.RemoveMethodToCallOnClick(OnFacebookPressed);
		_twitterButton.RemoveMethodToCallOnClick(OnTwitterPressed);
		_whatsAppButton.RemoveMethodToCallOnClick(OnWhatsAppPressed);
		_smsButton.RemoveMethodToCallOnClick(OnSMSPressed);
		_helpLink.RemoveMethodToCallOnClick(OnHelpLinkPressed);
		
		yield return null;
	}
	
	public void SavePlayerPrefs()
	{
		// Stores the input label's text; an empty stored value sends SetupPopup back to the name
		// input state next time.
		PlayerPrefs.SetString(INPUT_NAME_KEY, _nameInputField.label.text);
	}
	
	public string GetUserName()
	{
		return PlayerPrefs.GetString(INPUT_NAME_KEY);
	}
	
	/// <summary>
	/// A null state is ignored and the current one kept. OnEnter receives this popup so the new
	/// state can reach its fields.
	/// </summary>
	public void ChangeState(AReferralFreeDaysState newState)
	{
		if (newState != null)
		{
			_state = newState;
			_state.OnEnter(this);
		}
	}
	
	/// <summary>
	/// Share handlers forward to _state, so SetupPopup must have set a state before any button is
	/// clicked.
	/// </summary>
	private void OnFacebookPressed()
	{
		_state.OnFacebookPressed();
	}
	
	private void OnTwitterPressed()
	{
		_state.OnTwitterPressed();
	}
	
	private void OnWhatsAppPressed()
	{
		_state.OnWhatsAppPressed();
	}
	
	private void OnSMSPressed()
	{
		_state.OnSMSPressed();
	}

	private void OnHelpLinkPressed()
	{
		// Defaults to the English article, which any unlisted system language also gets; all three
		// Chinese variants share one article.
		string url = "https://support.example/hc/en-us/articles/206118388-Referral-Program";
		
		switch (Application.systemLanguage)
		{
			case SystemLanguage.English: // English
				url = "https://support.example/hc/en-us/articles/206118388-Referral-Program";
				break;
			case SystemLanguage.French: // French
				url = "https://support.example/hc/fr/articles/206118388-Programme-de-parrainage";
				break;
			case SystemLanguage.German: // German
				url = "https://support.example/hc/de/articles/206118388-Empfehlungs-programm";
				break;
			case SystemLanguage.Spanish: // Spanish
				url = "https://support.example/hc/es/articles/206118388-Programa-De-Referencia";
				break;
			case SystemLanguage.Portuguese: // Portuguese
				url = "https://support.example/hc/pt-br/articles/206118388-Programa-de-refer%C3%AAncia";
				break;
			case SystemLanguage.Japanese: // Japanese
				url = "https://support.example/hc/ja/articles/206118388-%E7%B4%B9%E4%BB%8B%E3%83%97%E3%83%AD%E3%82%B0%E3%83%A9%E3%83%A0";
				break;
			case SystemLanguage.Chinese: // Chinese
			case SystemLanguage.ChineseSimplified: // ChineseSimplified
			case SystemLanguage.ChineseTraditional: // ChineseTraditional
				url = "https://support.example/hc/zh-cn/articles/206118388-%E6%8E%A8%E8%8D%90%E8%AE%A1%E5%88%92";
				break;
		}
		
		Application.OpenURL(url);	
	}
}
