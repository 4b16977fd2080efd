/*
 * Settings popup driven by a state machine in LateUpdate. FadeIn raises the panel alpha along a
 * curve, WaitInput polls the escape button, and FadeOut lowers the alpha and closes. It starts in
 * None and does nothing until ChangeState is called. The back button, the escape key and
 * CloseWithFade all request FadeOut through CloseSettingsHandler.
 */
using System.Collections;
using UnityEngine;

public class SettingsScreen : AbstractPopup, ILanguageChangeListener
{

    public float _fadeInTime;

    public AnimationCurve _fadeInCurve;

    public float _fadeOutTime;

    public AnimationCurve _fadeOutCurve;

    public SettingsScreenSecretButtonController _secretScreenController;

    public SettingsScreenBackButtonController _backButtonController;

    public SettingsScreenContentController _contentController;

    public UILabel _titleLabel;

    public UIPanel _panel;

    private SettingsScreen.ScreenState _state = SettingsScreen.ScreenState.None;

    private float _currentTime;

    void ILanguageChangeListener.LanguageChanged()
    {
        SetLocalizedTexts();
    }

    private void Awake()
    {
        _backButtonController = _backButtonController.GetComponent<SettingsScreenBackButtonController>();
        _backButtonController.SetTouchNotification(CloseSettingsHandler);
        _contentController = _contentController.GetComponent<SettingsScreenContentController>();
        // Subscribed here and removed in Exit, so the handler is released only when the popup goes
        // through Exit.
        _secretScreenController.OnSecretCommandSuccess += WindowsManager.Instance.ShowSecretScreen;

        if (LocationProvider.Instance != null)
        {
            SetLocalizedTexts();
            LocationProvider.Instance.RegisterLanguageChangeListener(this);
        }
    }

    private void OnDestroy()
    {
        if (LocationProvider.Instance != null)
        {
            LocationProvider.Instance.UnregisterLanguageChangeListener(this);
        }
    }

    private void SetLocalizedTexts()
    {
        _titleLabel.text = LocationProvider.Instance.GetString("SettingsMenuItemMenuTitle");
    }

    private void LateUpdate()
    {
        switch (_state)
        {
        case SettingsScreen.ScreenState.FadeIn:
            FadeIn();
            break;
        case SettingsScreen.ScreenState.FadeOut:
            FadeOut();
            break;
        case SettingsScreen.ScreenState.WaitInput:
            UpdateEscapeButton(CloseSettingsHandler);
            break;
        }
    }

    public override IEnumerator Init()
    {
        yield return null;
    }

    public override IEnumerator Exit()
    {
        _secretScreenController.OnSecretCommandSuccess -= WindowsManager.Instance.ShowSecretScreen;
        yield return null;
    }

    private void CloseSettingsHandler()
    {
        ChangeState(ScreenState.FadeOut);
    }

    /// <summary>
    /// Changes are accepted only from None or WaitInput, so a request made during either fade
    /// returns false and is ignored. An accepted change restarts the timer at zero.
    /// </summary>
    public bool ChangeState(SettingsScreen.ScreenState state)
    {
        if (_state == SettingsScreen.ScreenState.None || _state == SettingsScreen.ScreenState.WaitInput)
        {
            _state = state;
            _currentTime = 0f;
            return true;
        }

        return false;
    }

    private void FadeIn()
    {
        // The switch to WaitInput happens on the frame after the timer reaches the fade time, so
        // alpha keeps the last lerped value. With a fade time of zero this branch runs at once and
        // alpha is never set.
        if (_currentTime >= _fadeInTime)
        {
            _state = SettingsScreen.ScreenState.WaitInput;
        }
        else
        {
            // The zero timer set by ChangeState marks the first fade-in frame, which is the only
            // frame that resets the list scroll position.
            if (_currentTime == 0f)
            {
                _contentController.ResetListDraggablePanelPosition();
            }

            _currentTime += Time.deltaTime;
            // With _fadeInTime 0.5 and 0.25 seconds elapsed, the curve is read at 0.5. Lerp clamps
            // t, so curve values outside 0..1 pin alpha at 0 or 1.
            float t = _fadeInCurve.Evaluate(_currentTime / _fadeInTime);
            _panel.alpha = Mathf.Lerp(0f, 1f, t);
        }
    }

    public override void CloseWithFade()
    {
        CloseSettingsHandler();
    }

    private void FadeOut()
    {
        if (_currentTime >= _fadeOutTime)
        {
            // Returning to None before Close lets a later ChangeState be accepted if the screen is
            // shown again.
            _state = ScreenState.None;
            Close();
        }
        else
        {
            _currentTime += Time.deltaTime;
            float t = _fadeOutCurve.Evaluate(_currentTime / _fadeOutTime);
            _panel.alpha = Mathf.Lerp(1f, 0f, t);
        }
    }

    public enum ScreenState
    {
        FadeIn,
        FadeOut,
        WaitInput,
        None
    }
}
