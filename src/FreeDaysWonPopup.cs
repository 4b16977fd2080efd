/*
 * Announces free days won. SetupPopup makes both the OK and close buttons close the popup, fills
 * the localized title and button text and a subtitle with the day count formatted in, then has the
 * layout components set up the content image. LateUpdate hands escape handling to the base class
 * with no callback.
 */
using UnityEngine;
using System.Collections;

public class FreeDaysWonPopup : AbstractPopup
{
    public OrangeTemplateComponents _layoutComponents;
    public UILabel _title;
    public UILabel _subtitle;
    public UILabel _okButtonText;
    public Clickable _closeButton;
    public Clickable _okButton;
    
    public void SetupPopup(int freeDays)
    {
        _okButton.AddMethodToCallOnClick(Close);
        _closeButton.AddMethodToCallOnClick(Close);

        _title.text = LocationProvider.Instance.GetString("FreeDaysWonTitle");
        _subtitle.text = string.Format(LocationProvider.Instance.GetString("FreeDaysWonText"), freeDays);
        _okButtonText.text = LocationProvider.Instance.GetString("FreeDaysWonButton");

        SetupImages();
    }

    public void LateUpdate()
    {
        UpdateEscapeButton();
    }

    protected void SetupImages()
    {
        _layoutComponents.SetupContentImage();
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
