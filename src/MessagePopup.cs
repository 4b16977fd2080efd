/*
 * Shows a title, a message and a single button that runs the optional action and then closes the
 * popup. Exit removes the same handlers SetupPopup added, so a reused instance does not pile them
 * up.
 */
using System.Collections;
using UnityEngine;

public class MessagePopup : AbstractPopup
{
    public Clickable _okButton = null;

    public UILabel _title = null;
    public UILabel _message = null;
    public UILabel _okLabel = null;

    System.Action _okAction = null;

    public override IEnumerator Init()
    {
        yield return null;
    }

    public void SetupPopup(string title, string message, System.Action okAction)
    {
        // The short form, which labels the button with the localized OK text.
        SetupPopup(title, message, LocationProvider.Instance.GetString("OK"), okAction);
    }

    public void SetupPopup(string title, string message, string buttonText, System.Action okAction)
    {
        _title.text = title;
        _message.text = message;

        _okAction = okAction;

        // The action is registered before Close. A null action leaves Close as the only handler.
        if (_okAction != null)
        {
            _okButton.AddMethodToCallOnClick(_okAction);
        }
        _okButton.AddMethodToCallOnClick(Close);

        _okLabel.text = buttonText;
    }

    public override IEnumerator Exit()
    {
        if (_okAction != null)
        {
            _okButton.RemoveMethodToCallOnClick(_okAction);
        }
        _okButton.RemoveMethodToCallOnClick(Close);

        yield return null;
    }

    public void LateUpdate()
    {
        UpdateEscapeButton(null);
    }
}
