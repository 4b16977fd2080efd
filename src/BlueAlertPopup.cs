/*
 * Popup with a title and a message whose continue and close buttons both run the same optional
 * continue action and then close. SetupPopup registers these handlers on both Clickables and fills
 * the continue label from the localization key okButtonKey; Exit removes the handlers.
 */
using UnityEngine;
using System;
using System.Collections;

public class BlueAlertPopup : AbstractPopup
{
	public Clickable _continueButton;
	public Clickable _closeButton;
	public UILabel _title;
	public UILabel _message;
	public UILabel _continueButtonLabel;
	public Syvelix.BravaVo.SubscriptionAction.SubscriptionPopupFlowTemplate _flowTemplate;
	
	private Action _continueAction;
	
	public override IEnumerator Init()
	{		
		yield return null;
	}
	
	public void SetupPopup(string title, string message, Action continueAction, string okButtonKey = "OK")
	{
		_title.text = title;
		_message.text = message;
		_continueAction = continueAction;
		// Evita duplicar chamada dos passos (callback toggleSubscriptionViews no SubscriptionAction)
		// Esse método para apenas um callback criado no Subscription.
		if(_continueAction != null)
		{
			_continueButton.AddMethodToCallOnClick(_continueAction);
			_closeButton.AddMethodToCallOnClick(_continueAction);
		}

		_continueButton.AddMethodToCallOnClick(Close);
		_closeButton.AddMethodToCallOnClick(Close);

		// okButtonKey is a localization key, not display text; it defaults to "OK".
		_continueButtonLabel.text = LocationProvider.Instance.GetString(okButtonKey);
	}

	public override IEnumerator Exit ()
	{
		_continueButton.RemoveMethodToCallOnClick(Close);

		if(_continueAction != null)
		{
			_continueButton.RemoveMethodToCallOnClick(_continueAction);
			_closeButton.RemoveMethodToCallOnClick(_continueAction);
		}
		
		yield return null;
	}
}
