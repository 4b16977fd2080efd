/*
 * Starting referral state that shows the name input. A channel button stores the channel and, if a
 * name was typed, saves prefs and requests the link; success moves the controller to
 * ReferralAwardBarState.
 */
using UnityEngine;

public class ReferralInputNameState : AReferralFreeDaysState {

	public ReferralInputNameState() { }

	public override void OnEnter(ReferralFreeDaysPopup controller) {
		_controller = controller;
		_controller._inputFieldAnchor.SetActive(true);
		_controller._awardBarAnchor.SetActive(false);

		ReferralFreeDaysLabels labels = controller.GetComponent<ReferralFreeDaysLabels>();
		labels.SetupInputComponents();

		// Reset to Others until a channel button picks a real channel.
		_currentChannel = BranchManager.Channel.Others;
	}

	public override void OnFacebookPressed() {
		_currentChannel = BranchManager.Channel.FacebookMessenger;
		SendFirstMessage();
	}

	public override void OnTwitterPressed() {
		_currentChannel = BranchManager.Channel.Twitter;
		SendFirstMessage();
	}

	public override void OnWhatsAppPressed() {
		_currentChannel = BranchManager.Channel.WhatsApp;
		SendFirstMessage();
	}

	public override void OnSMSPressed() {
		_currentChannel = BranchManager.Channel.SMS;
		SendFirstMessage();
	}

	protected override void OnSuccess() {
		// A successful first send moves the popup to the award bar state.
		_controller.ChangeState(new ReferralAwardBarState());
	}

	private void SendFirstMessage() {
		string name = _controller._nameInputField.value;
		if (!string.IsNullOrEmpty(name)) {
			// Prefs are saved before the link request, so the name persists even if sharing fails.
			_controller.SavePlayerPrefs();
			SendMessage(name);
		} else {
			LocationProvider locationProvider = LocationProvider.Instance;
			// A null or empty name shows a name error and sends nothing.
			OnError(locationProvider.GetString("ReferralErrorNameTitle"), locationProvider.GetString("ReferralErrorNameDescription"));
		}
	}
}
