/*
 * Churn variant of the subscription popup, driven by a ShowChurnPopupAction taken from the
 * inherited popup action. Start tints the subscribe button by the action's single carrier. A
 * subscribe click either acts at once or opens a carrier-choice popup, depending on the button
 * count. The two button callbacks report the chosen index to the action and then close quickly.
 * Panel alpha fades in and out frame by frame along serialized curves, and the fade-out ends by
 * closing the popup.
 */
using System;
using UnityEngine;

public class ChurnPopup : SubscriptionPopup
{
    [SerializeField]
    private CarrierPopup _carrierPopup;
    [SerializeField]
    private PlatformButtonColorChanger _changeButtonColor;

    private Syvelix.BravaVo.ShowChurnPopupAction _action;
    public void Start()
    {
        // Start reads _action, and the other handlers use it later, so Start has to run before any
        // click.
        _action = _showSubscriptionPopupAction as Syvelix.BravaVo.ShowChurnPopupAction;
        switch (_action.GetSingleCarrier())
        {
            case Syvelix.BravaVo.ShowSubscriptionPopupActionHelper.Carrier.Claro:
                _changeButtonColor.EnableClaroButton();
                break;
            case Syvelix.BravaVo.ShowSubscriptionPopupActionHelper.Carrier.Cybeno:
                _changeButtonColor.EnableCybenoButton();
                break;
            case Syvelix.BravaVo.ShowSubscriptionPopupActionHelper.Carrier.Symetix:
                _changeButtonColor.EnableSymetixButton();
                break;
            case Syvelix.BravaVo.ShowSubscriptionPopupActionHelper.Carrier.None:
                _changeButtonColor.EnableDefaultButton();
                break;

        }

    }
    public void OnCloseClicked()
    {
        Close();
    }

    public void OnCloseCarrierPopupClicked()
    {
        if (_carrierPopup != null)
        {
            _carrierPopup.IsActive = false;
        }
    }

    public void OnSubscriptionClicked()
    {
        // With fewer than two buttons there is nothing to choose, so the first button's action
        // runs directly; otherwise the carrier popup lets the user pick.
        if (_action.GetNumberOfButtons() < 2)
        {
            Button01Callback();
        }
        else if (_carrierPopup != null)
        {
            _carrierPopup.IsActive = true;
        }
    }

    public override void Button01Callback()
    {
        // The index is passed as a string: "0" for the first button, "1" for the second.
        _action.ButtonPressed("0");
        ClosePopupQuick();
    }

    public override void Button02Callback()
    {
        _action.ButtonPressed("1");
        ClosePopupQuick();
    }

    public override void AnimationIn()
    {

        if (this._currentTime >= this._animationInTime)
        {
            this._state = Syvelix.BravaVo.ScreenState.WaitInput;
        }
        else
        {
            // Alpha is reset only on the first frame, when _currentTime is still 0.
            if (this._currentTime == 0)
            {
                this._panel.alpha = 0;
            }

            this._currentTime += Time.deltaTime;

            // The elapsed fraction drives the curve: with _animationInTime 0.5 and 0.25 s elapsed,
            // the curve is read at 0.5.
            float animationValue = this._animationInCurve.Evaluate(this._currentTime / this._animationInTime);
            this._panel.alpha = Mathf.Lerp(0, 1, animationValue);
        }
    }

    /// <summary>
    /// Plays on the disappearance animation
    /// </summary>
    public override void AnimationOut()
    {
        // When the time runs out, alpha is forced to 0 before Close so the last frame is fully
        // transparent.
        if (this._currentTime >= this._animationOutTime)
        {
            this._state = Syvelix.BravaVo.ScreenState.None;
            this._panel.alpha = 0;
            this.Close();
        }
        else
        {
            this._currentTime += Time.deltaTime;

            float animationValue = this._animationOutCurve.Evaluate(this._currentTime / this._animationOutTime);
            this._panel.alpha = Mathf.Lerp(1, 0, animationValue);
        }
    }

    public override void SetupButtons()
    {
        Syvelix.BravaVo.ShowSubscriptionPopupAction actionHandler = _showSubscriptionPopupAction;

        _closeButtonEnabled = actionHandler.CloseEnabled;
        _closeWhenClickOutside = actionHandler.CloseWhenClickedOutside;

        // The click-outside handler is attached only when the action allows it.
        if (_closeWhenClickOutside)
        {
            this._wrapper.CloseWhenClickOutside = ClosePopupHandler;
        }

        System.Action[] buttonsHandlers = new System.Action[] { Button01Callback , Button02Callback };

        SubscriptionButton[] subscriptionButtons = new SubscriptionButton[] { _dualButton01, _dualButton02 };

        // The buttons are matched to handlers by position, so _dualButton01 runs Button01Callback
        // and _dualButton02 runs Button02Callback.
        for (int buttonToCreate = 0; buttonToCreate < subscriptionButtons.Length; ++buttonToCreate)
        {
            subscriptionButtons[buttonToCreate]
                .MethodToCallOnClick = buttonsHandlers[buttonToCreate];
        }

        _closeButton.AddMethodToCallOnClick(ClosePopupHandler);

        if (_clickHere != null)
        {
            _clickHere.gameObject.SetActive(true);
            _clickHere.AddMethodToCallOnClick(ClickHereCallback);
        }

        // Custom buttons are set up last, after the standard wiring.
        SetupCustomButtons();
    }
}
