/*
 * Shows a title and message set by SetupPopup. Init and Exit each just wait one frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaitingPopup : AbstractPopup
{
    public UILabel _title;
    public UILabel _message;

    public void SetupPopup(string title, string message)
    {
        _title.text = title;
        _message.text = message;
    }

    public override IEnumerator Init()
    {
        yield return null;
    }

    public override IEnumerator Exit()
    {
        yield return null;
    }
}
