/*
 * Fills the referral popup's labels from localized strings. The static texts are set in Start; the
 * input-step and award-step texts are set on demand by the two setup methods. Each method assumes
 * LocationProvider.Instance already exists.
 */
using brainmoxie.BranchIOUnity;
using UnityEngine;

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
		LocationProvider locationProvider = LocationProvider.Instance;
		
		_title.text = locationProvider.GetString("ReferralDescriptionFirst");
		_messageBody.text = locationProvider.GetString("ReferralDescriptionSecond");
		_lupiMessage1.text = locationProvider.GetString("ReferralGetFreeDaysLineOne");
		_lupiMessage2.text = locationProvider.GetString("ReferralGetFreeDaysLineTwo");
		_lupiMessage3.text = locationProvider.GetString("ReferralGetFreeDaysLineThree");
		_helpLink.text = locationProvider.GetString("ReferralDescriptionLnk");
	}
	
	public void SetupInputComponents()
	{
		LocationProvider locationProvider = LocationProvider.Instance;
		
		_messageInputStep1.text = locationProvider.GetString("ReferralInputNamePlaceholder");
		_messageInputStep2.text = locationProvider.GetString("ReferralFirstShare");
	}
	
	/// <summary>
	/// Needs a ReferralFreeDaysPopup on the same object. The award format receives the days won as
	/// placeholder 0 and ReferralManager's maximum reward days as placeholder 1.
	/// </summary>
	public void SetupAwardComponents()
	{
		var popup = GetComponent<ReferralFreeDaysPopup>();
		
		LocationProvider locationProvider = LocationProvider.Instance;
		
		_messageAwardDays.text = string.Format(locationProvider.GetString("ReferralDaysCountDescription"), popup.GetDaysWon(), ReferralManager.Instance.MaxRewardDays);
		_messageShare.text = locationProvider.GetString("ReferralShareMore");
	}
}
