/*
 * Asks a yes/no question, and each button runs its optional action and then closes the popup. Exit
 * removes every handler SetupPopup added, repeating the same null checks. When the _flowTemplate
 * field is Orange, both button labels are upper-cased, while the Blue default keeps the localized
 * casing.
 */
using System.Collections;
using UnityEngine;

public class OptInPopup : AbstractPopup
{
    public Clickable _noButton = null;
    public Clickable _yesButton = null;

    public UILabel _title = null;
    public UILabel _message = null;
    public UILabel _yesLabel = null;
    public UILabel _noLabel = null;

    System.Action _noAction = null;
    System.Action _yesAction = null;

    public Syvelix.BravaVo.SubscriptionAction.SubscriptionPopupFlowTemplate _flowTemplate = Syvelix.BravaVo.SubscriptionAction.SubscriptionPopupFlowTemplate.Blue;

    public override IEnumerator Init()
    {
        yield return null;
    }

    public void SetupPopup(string title, string message, System.Action yesAction, System.Action noAction)
    {
        _title.text = title;
        _message.text = message;

        _noAction = noAction;
        _yesAction = yesAction;

        if (_noAction != null)
        {
            _noButton.AddMethodToCallOnClick(_noAction);
        }
        // Close is added even when there is no action, so either answer dismisses the popup. The
        // yes button below follows the same pattern.
        _noButton.AddMethodToCallOnClick(Close);

        if (_yesAction != null)
        {
            _yesButton.AddMethodToCallOnClick(_yesAction);
        }
        _yesButton.AddMethodToCallOnClick(Close);

        _yesLabel.text = LocationProvider.Instance.GetString("Yes");
        _noLabel.text = LocationProvider.Instance.GetString("No");

        // Checked after the localized texts are set, so the upper-casing applies to them.
        if (_flowTemplate == Syvelix.BravaVo.SubscriptionAction.SubscriptionPopupFlowTemplate.Orange)
        {
            _yesLabel.text = _yesLabel.text.ToUpper();
            _noLabel.text = _noLabel.text.ToUpper();
        }
    }

    public override IEnumerator Exit()
    {
        if (_noAction != null)
        {
            _noButton.RemoveMethodToCallOnClick(_noAction);
        }
        _noButton.RemoveMethodToCallOnClick(Close);

        if (_yesAction != null)
        {
            _yesButton.RemoveMethodToCallOnClick(_yesAction);
        }
        _yesButton.RemoveMethodToCallOnClick(Close);

        yield return null;
    }
}
