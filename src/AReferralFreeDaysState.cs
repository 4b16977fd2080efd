/*
 * Base class for the referral popup's states. A subclass sets _currentChannel and calls
 * SendMessage with a name, which asks BranchManager for a referral link. When the link arrives,
 * OnLinkCreated builds a localized share message for that channel and passes it to SharePlugin. If
 * the send succeeds, it logs a "Referral Sent" analytics event and calls the OnSuccess hook;
 * otherwise it shows a localized error that names the channel.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class AReferralFreeDaysState {

	protected BranchManager.Channel _currentChannel;
	protected ReferralFreeDaysPopup _controller;

	public abstract void OnEnter(ReferralFreeDaysPopup controller);
    public abstract void OnFacebookPressed();
	public abstract void OnTwitterPressed();
    public abstract void OnWhatsAppPressed();
	public abstract void OnSMSPressed();

	protected virtual void OnSuccess() { }

	protected void SendMessage(string name) {

		// The handler is subscribed before the link is requested, so a link that is delivered at
		// once, during CreateReferralLink, is still caught.
		BranchManager.Instance.OnLinkCreated += OnLinkCreated;
		BranchManager.Instance.CreateReferralLink(name, _currentChannel);
	}

	protected void OnError() {

		LocationProvider locationProvider = LocationProvider.Instance;
		string title = locationProvider.GetString("ReferralErrorAppTitle");
		string channelName = BranchManager.Instance.GetChannelName(_currentChannel);
		// The localized description gets the channel's display name as its first format argument.
		string description = string.Format(locationProvider.GetString("ReferralErrorAppDescription"), channelName);
		OnError(title, description);
	}

	protected void OnError(string title, string description) {
		WindowsManager.Instance.ShowAlertPopupOnButtonSimple(title, description);
	}

	private void OnLinkCreated(string link) {

		// The handler removes itself first, so a later link request does not run this handler
		// again.
		BranchManager.Instance.OnLinkCreated -= OnLinkCreated;

		bool hasAppInstalled = false;

		string message = string.Empty;
		LocationProvider locationProvider = LocationProvider.Instance;
		switch (_currentChannel) {
			case BranchManager.Channel.FacebookMessenger:
				message = string.Format(locationProvider.GetString("ReferralFacebookShare"), link);
				hasAppInstalled = SharePlugin.SendFacebookMessage(message);
			break;
			case BranchManager.Channel.Twitter:
				// Twitter always counts as sent, because nothing returned from its share call is
				// used.
				hasAppInstalled = true;
				message = string.Format(locationProvider.GetString("ReferralTwitterShare"), link);
				SharePlugin.SendTwitterMessage(message);
			break;
			case BranchManager.Channel.WhatsApp:
				message = string.Format(locationProvider.GetString("ReferralWhatsAppShare"), link);
				hasAppInstalled = SharePlugin.SendWhatsappMenssage(message);
            break;
			case BranchManager.Channel.SMS:
				message = string.Format(locationProvider.GetString("ReferralSMSShare"), link);
				hasAppInstalled = SharePlugin.SendSMSMessage(message);
				// If SMS is not available, the message goes through the generic share instead and
				// still counts as sent, so SMS never reaches OnError.
				if(!hasAppInstalled) {
					SharePlugin.SendMessage(message);
					hasAppInstalled = true;
				}
			break;
			// Other channels, such as the Others value set by ReferralInputNameState, leave
			// hasAppInstalled false and end in OnError.
			default:
			break;
		}

		if(hasAppInstalled) {
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters["Channel"] = _currentChannel.ToString();
			parameters["Origin"] = AnalyticsManager.Instance.ReferralOrigin;
			AnalyticsManager.Instance.LogEvent("Referral Sent", parameters);
			OnSuccess();
		} else {
			OnError();
		}
	}
}
