/*
 * Asks the user to confirm a subscription, with a title and message supplied by the caller. Exit
 * removes exactly the click handlers that SetupPopup added.
 */
using System;
using System.Collections;
using static Syvelix.BravaVo.SubscriptionAction;
using UnityEngine;
public class SubscriptionConfirmationPopup : AbstractPopup
{
	public Clickable _quitButton;

	public Clickable _confirmButton;

    public UILabel _title;

    public UILabel _message;

    public UILabel _confirmButtonLabel;

    public SubscriptionPopupFlowTemplate _flowTemplate;

    private System.Action _quitAction;

    private System.Action _confirmAction;

	public override IEnumerator Init()
	{
		yield return null;
	}

	public void SetupPopup(string title, string message, Action confirmAction)
	{
		_title.text = title;
		_message.text = message;

		_confirmAction = confirmAction;

		_quitButton.AddMethodToCallOnClick(Close);

		// With a null action, the confirm button only closes the popup.
		if (_confirmAction != null)
		{
			_confirmButton.AddMethodToCallOnClick(_confirmAction);
		}

		_confirmButtonLabel.text = LocationProvider.Instance.GetString("Subscribe");

		if (_flowTemplate == SubscriptionPopupFlowTemplate.Orange)
		{
			_confirmButtonLabel.text = _confirmButtonLabel.text.ToUpper();
		}

        // This is registered after the confirm action, so confirming both runs the action and
        // closes the popup.
        _confirmButton.AddMethodToCallOnClick(Close);
	}

	public override IEnumerator Exit()
	{
		_quitButton.RemoveMethodToCallOnClick(Close);

		// Removal works only while _confirmAction still holds the delegate that was passed to
		// SetupPopup.
		if (_confirmAction != null)
		{
			_confirmButton.RemoveMethodToCallOnClick(_confirmAction);
		}

		_confirmButton.RemoveMethodToCallOnClick(Close);

		yield return null;
	}
}
