/*
 * Referral state shown after a first send. It hides the name input, shows the award bar filled by
 * days won, and shares with the name from the controller's GetUserName.
 */
using UnityEngine;

public class ReferralAwardBarState : AReferralFreeDaysState {

	public ReferralAwardBarState() { }

	public override void OnEnter(ReferralFreeDaysPopup controller) {

		_controller = controller;

		_controller._inputFieldAnchor.SetActive(false);
		_controller._awardBarAnchor.SetActive(true);

		// The float cast avoids integer division. For example, 3 days won out of 7 gives about
		// 0.43 instead of 0.
		float progress = (float)_controller.GetDaysWon() / ReferralManager.Instance.MaxRewardDays;
		_controller._awardProgressBar.value = progress;

		ReferralFreeDaysLabels labels = _controller.GetComponent<ReferralFreeDaysLabels>();
		labels.SetupAwardComponents();
	}

	public override void OnFacebookPressed() {
		_currentChannel = BranchManager.Channel.FacebookMessenger;
		RetrieveUserNameAndSendMessage();
	}

	public override void OnTwitterPressed() {
		_currentChannel = BranchManager.Channel.Twitter;
		RetrieveUserNameAndSendMessage();
	}

	public override void OnWhatsAppPressed() {
		_currentChannel = BranchManager.Channel.WhatsApp;
		RetrieveUserNameAndSendMessage();
	}

	public override void OnSMSPressed() {
		_currentChannel = BranchManager.Channel.SMS;
		RetrieveUserNameAndSendMessage();
	}

	private void RetrieveUserNameAndSendMessage() {
		// The name comes from the controller, not from the input field that ReferralInputNameState
		// reads.
		string name = _controller.GetUserName();
		SendMessage(name);
	}
}
