/*
 * Popup shown after a referral event. SetupPopup picks install or non-install texts and wires the
 * buttons, and Exit removes those handlers again.
 */
using UnityEngine;
using System.Collections;

public class ReferralFreeDaysSuccessPopup : AbstractPopup {

	public Clickable _closeButton;
	public Clickable _inviteButton;
	public UILabel _title;
	public UILabel _message1;
	public UILabel _message2;
	public UILabel _inviteButtonLabel;

	public ReferralFreeDaysSuccessPopup() { }

	public void SetupPopup(bool isInstall, int days, string name) {

		// Handlers are added on each call, and Exit removes them, so SetupPopup is expected once
		// per display.
		_closeButton.AddMethodToCallOnClick(Close);
		_inviteButton.AddMethodToCallOnClick(Close);

		LocationProvider locationProvider = LocationProvider.Instance;
        if (isInstall) {

			_title.text = locationProvider.GetString("PopupReferralTitleInstall");
			_inviteButtonLabel.text = locationProvider.GetString("ButtonStartReferralInstall");
			_message2.text = locationProvider.GetString("PopupReferralActionLabelInstall");
			// The install description takes the name as its first format argument and the days as
			// its second.
			_message1.text = string.Format(locationProvider.GetString("PopupReferralDescriptionInstall"), name, days);
		} else {

			if(days == 0) {
				// A count of 0 is shown as 7 in the non-install text.
				days = 7;
			}

			// Here the invite button both closes this popup and opens the referral free days
			// popup.
			_inviteButton.AddMethodToCallOnClick(OnInviteButtonPressed);
			_title.text = locationProvider.GetString("PopupReferralTitle");
			_inviteButtonLabel.text = locationProvider.GetString("ButtonStartReferral");
			_message2.text = locationProvider.GetString("PopupReferralActionLabel");
			_message1.text = string.Format(locationProvider.GetString("PopupReferralDescription"), days);
		}
	}

	public override IEnumerator Init() {
		yield return null;
	}

	public override IEnumerator Exit() {
		_closeButton.RemoveMethodToCallOnClick(Close);
		_inviteButton.RemoveMethodToCallOnClick(Close);
		_inviteButton.RemoveMethodToCallOnClick(OnInviteButtonPressed);
		yield return null;
	}

	private void OnInviteButtonPressed() {
		WindowsManager.Instance.ShowReferralFreeDaysPopup();
	}
}
