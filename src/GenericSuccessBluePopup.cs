/*
 * Success popup whose title, body and button text come straight from the caller; the submit and
 * close buttons both fire the optional close callback and then close the popup.
 */
using UnityEngine;
using System;
using System.Collections;

public class GenericSuccessBluePopup : AbstractPopup
{
    public Clickable _submitButton;
    public Clickable _closeButton;
    public UIPanel _panel;
    public UILabel _title;
    public UILabel _message;
    public UILabel _submitButtonLabel;
    private Action _closeCallback;

    public void SetupPopup(string titleText, string messageText, string okButtonText, Action closeCallback = null)
    {
    	_title.text = titleText;
    	_message.text = messageText;
        _submitButtonLabel.text = okButtonText;
        
        _closeCallback = closeCallback;
        _submitButton.AddMethodToCallOnClick(CloseSuccessPopup);
        _closeButton.AddMethodToCallOnClick(CloseSuccessPopup);
    }

    public override IEnumerator Init()
    {
        yield return null;
    }

    public override IEnumerator Exit()
    {
        yield return null;
    }

    private void CloseSuccessPopup()
    {
        // The callback fires before Close is called.
        _closeCallback.Fire();
        Close();
    }
}
