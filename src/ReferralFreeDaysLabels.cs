using brainmoxie.BranchIOUnity;
using UnityEngine;

/// <summary>
/// Fills in localized texts; the input and award sections are filled on demand by the popup's
/// states.
/// </summary>
public class ReferralFreeDaysLabels : MonoBehaviour 
{
	public UILabel _title;
	public UILabel _messageBody;
	public UILabel _lupiMessage1;
	public UILabel _lupiMessage2;
	public UILabel _lupiMessage3;
	public UILabel _helpLink;
	public UILabel _messageInputStep1;
	public UILabel _messageInputStep2;
	public UILabel _messageAwardDays;
	public UILabel _messageShare;
	
	void Start ()
	{
		LocationProvider loator = LocationProvider.Instance;
		
		_title.text = loator.GetString("ReferralDescriptionFirst");
		_messageBody.text = loator.GetString("ReferralDescriptionSecond");
		_lupiMessage1.text = loator.GetString("ReferralGetFreeDaysLineOne");
		_lupiMessage2.text = loator.GetString("ReferralGetFreeDaysLineTwo");
		_lupiMessage3.text = loator.GetString("ReferralGetFreeDaysLineThree");
		_helpLink.text = loator.GetString("ReferralDescriptionLnk");
	}
	
	public void SetupInputComponents()
	{
		LocationProvider loator = LocationProvider.Instance;
		
		_messageInputStep1.text = loator.GetString("ReferralInputNamePlaceholder");
		_messageInputStep2.text = loator.GetString("ReferralFirstShare");
	}
	
	public void SetupAwardComponents()
	{
		var popup = GetComponent<ReferralFreeDaysPopup>();
		
		LocationProvider loator = LocationProvider.Instance;
		
		// The format string receives the days won and the maximum reward days as {0} and {1}.
		_messageAwardDays.text = string.Format(loator.GetString("ReferralDaysCountDescription"), popup.GetDaysWon(), ReferralManager.Instance.MaxRewardDays);
		_messageShare.text = loator.GetString("ReferralShareMore");
	}
}
