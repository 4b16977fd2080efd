/*
 * Announces a block of free minutes. Every way out (the OK button, the close button and the escape
 * key) goes through CloseAndStartFreeMinutes, so the free-time counter starts however the popup is
 * dismissed.
 */
using UnityEngine;
using System.Collections;

public class FreeMinutesPopup : AbstractPopup
{
    public Clickable _closeButton;
    public Clickable _okButton;
    public UILabel _title;
    public UILabel _message;
    public UILabel _okButtonLabel;

    public void SetupPopup(int freeMinutes)
    {
        _closeButton.AddMethodToCallOnClick(CloseAndStartFreeMinutes);
        _okButton.AddMethodToCallOnClick(CloseAndStartFreeMinutes);

        _title.text = LocationProvider.Instance.GetString("FreeMinutesTitle");
        // The minute count fills the first placeholder of the localized text, e.g. 30 appears in
        // its {0} slot.
        _message.text = string.Format(LocationProvider.Instance.GetString("FreeMinutesText"), freeMinutes);
        _okButtonLabel.text = LocationProvider.Instance.GetString("FreeMinutesOk");
    }

    public void LateUpdate()
    {
        UpdateEscapeButton(CloseAndStartFreeMinutes);
    }

    public override IEnumerator Init()
    {
        yield return null;
    }

    public override IEnumerator Exit()
    {
        yield return null;
    }

    private void CloseAndStartFreeMinutes()
    {
        FreeTimeManager.Instance.StartCounting();
        Close();
    }
}
