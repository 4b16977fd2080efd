/*
 * Runs the platform subscription popup. Start styles the subscribe button for the action's single
 * carrier, sets up the credit card button, and plays one of three randomly picked popup sounds
 * over a lowered background that OnDestroy restores. Init starts a coroutine that cycles the right
 * menu and main window through their apps on a timer, and each manual app handler restarts that
 * cycle from the chosen app. Button presses report their index to the action and close the popup.
 */
using System.Collections;
using Syvelix.BravaVo;
using UnityEngine;

public class PlatformSubscriptionPopup : SubscriptionPopup
{
    public float secondsTransition = 1f;

    [SerializeField] private PlatformSubscriptionRightMenu _rightMenu;

    [SerializeField] private PlatformSubscriptionLeftMenuBackground _mainWindow;

    [SerializeField] private CarrierPopup _carrierPopup;

    [SerializeField] private PlatformButtonColorChanger _changeButtonColor;

    [SerializeField] private UILabel _creditCardButtonTitle;

    [SerializeField] private UILabel _creditCardButtonSubtitle;

    private ShowPlatformSubscriptionPopupAction _action;

    private string _soundId;

    public void Start()
    {
        // The popup's action must be a ShowPlatformSubscriptionPopupAction; otherwise _action is
        // null and the switch below throws.
        _action = _showSubscriptionPopupAction as ShowPlatformSubscriptionPopupAction;

        switch (_action.GetSingleCarrier())
        {
            case ShowSubscriptionPopupActionHelper.Carrier.Claro:
                _changeButtonColor.EnableClaroButton();
                break;
            case ShowSubscriptionPopupActionHelper.Carrier.Cybeno:
                _changeButtonColor.EnableCybenoButton();
                break;
            case ShowSubscriptionPopupActionHelper.Carrier.Symetix:
                _changeButtonColor.EnableSymetixButton();
                break;
            case ShowSubscriptionPopupActionHelper.Carrier.None:
                _changeButtonColor.EnableDefaultButton();
                break;
        }

        SetupCreditCardButton();
        // Random.Range with ints excludes the upper bound, so the suffix is 1, 2 or 3.
        _soundId = "DetailedSubscriptionPopup" + UnityEngine.Random.Range(1, 4);
        AudioManager.Instance.DecreaseBackgroundVolumeWithFade(0.1f);
        AudioManager.Instance.Stop("LockedThumb");
        AudioManager.Instance.Stop("LockedGame");
        AudioManager.Instance.Play(_soundId, false);
    }

    private void SetupCreditCardButton()
    {
        if (_action != null && !string.IsNullOrEmpty(_action.ButtonCreditCardSubtitle))
        {
            if (_creditCardButtonSubtitle != null && _creditCardButtonTitle != null)
            {
                _creditCardButtonSubtitle.text = _action.ButtonCreditCardSubtitle;
                // The title's anchor offsets change only when the action supplies subtitle text
                // and both labels exist; otherwise the title keeps its layout.
                _creditCardButtonTitle.bottomAnchor.absolute = 14;
                _creditCardButtonTitle.topAnchor.absolute = 14;
            }
        }
        else
        {
            if (_creditCardButtonSubtitle != null)
            {
                _creditCardButtonSubtitle.gameObject.SetActive(false);
            }
        }
    }

    private void HideCreditCardButtonSubtitle()
    {

    }

    public override void SetupButtons()
    {
        var action = _showSubscriptionPopupAction;
        // Index i of this array pairs with dual button i, so button 01 reports "0" and button 02
        // reports "1" to the action.
        System.Action[] actions = new System.Action[]{Button01Callback, Button02Callback};
        _closeButtonEnabled = action.CloseEnabled;
        _closeWhenClickOutside = action.CloseWhenClickedOutside;
        if ( _closeWhenClickOutside )
        {
            _wrapper.CloseWhenClickOutside = ClosePopupHandler;
        }
        SubscriptionButton[] subscriptionButtons = new SubscriptionButton[]{_dualButton01,_dualButton02};
        for (int i = 0; i < subscriptionButtons.Length; i++) {
            subscriptionButtons[i].MethodToCallOnClick = actions[i];
        }
        _closeButton.AddMethodToCallOnClick( ClosePopupHandler );
        // The click-here button is shown and wired only when the action has a carrier button SKU.
        if (_clickHere != null && action.HaveCarrierButtonSku())
        {
            _clickHere.gameObject.SetActive(true);
            _clickHere.AddMethodToCallOnClick(ClickHereCallback);
        }

        SetupCustomButtons();
    }

    public void OnSubscriptionClicked()
    {
        // With a single option the first button's flow runs directly; with two or more, the
        // carrier popup opens instead.
        if (_action.GetNumberOfButtons() < 2)
        {
            Button01Callback();
        }
        else if (_carrierPopup != null)
        {
            _carrierPopup.IsActive = true;
        }
    }

    public void OnCloseCarrierPopupClicked()
    {
        if (_carrierPopup != null)
        {
            _carrierPopup.IsActive = false;
        }
    }
        
    public override void Button01Callback()
    {
        _action.ButtonPressed("0");
        ClosePopupQuick();
    }

    public override void Button02Callback()
    {
        _action.ButtonPressed("1");
        ClosePopupQuick();
    }

    public void OnDestroy()
    {
        // The audio manager may already be gone during teardown, so volume is restored and the
        // sound stopped only when it still exists.
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.IncreaseBackgroundVolumeWithFade(1f);
            AudioManager.Instance.Stop(_soundId);
        }
    }

    #region TRANSITIONS

    public override IEnumerator Init()
    {
        // Started by name so the string form of StopCoroutine in the selection handlers can stop
        // it.
        StartCoroutine("AutoSelectApp");
        yield return null;
    }

    public IEnumerator AutoSelectApp()
    {
        // If no app is selected this is -1, and the cycle starts from the first app instead.
        var id = _rightMenu.GetSelectedAppId();
        if (id < 0)
        {
            id = 0;
        }
        for (;;)
        {
            // The wait comes first, so the first tick reselects the current app and the next app
            // shows one interval later. With four apps starting at 1, the order is 1, 2, 3, then a
            // wrap to 0.
            yield return new WaitForSeconds(secondsTransition);
            _rightMenu.SelectApp(id);
            _mainWindow.SelectApp(id);
            // Wraps using the right menu's count; the main window ignores ids past its own length.
            id = id + 1 >= _rightMenu.GetNumberOfApps() ? 0 : id + 1;
        }
    }

    public void OnCloseClicked()
    {
        Close();
    }

    public void OnPlaykidsSelected()
    {
        // Restarting makes the cycle resume from this app, which stays shown for two intervals
        // because the first tick reselects it.
        StopCoroutine("AutoSelectApp");
        _rightMenu.SelectApp(0);
        _mainWindow.SelectApp(0);
        StartCoroutine("AutoSelectApp");
    }

    public void OnPlaykidsStoriesSelected()
    {
        StopCoroutine("AutoSelectApp");
        _rightMenu.SelectApp(1);
        _mainWindow.SelectApp(1);
        StartCoroutine("AutoSelectApp");
    }

    public void OnPlaykidsPartySelected()
    {
        StopCoroutine("AutoSelectApp");
        _rightMenu.SelectApp(2);
        _mainWindow.SelectApp(2);
        StartCoroutine("AutoSelectApp");
    }

    public void OnPlaykidsTalkSelected()
    {
        StopCoroutine("AutoSelectApp");
        _rightMenu.SelectApp(3);
        _mainWindow.SelectApp(3);
        StartCoroutine("AutoSelectApp");
    }

    #endregion
}
