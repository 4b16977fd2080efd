/*
 * Offers two choices, leaving feedback or opening a support web page, in a panel that fades in and
 * out from LateUpdate. ChangeState accepts a new state only from None or WaitInput. A finished
 * fade-in moves to WaitInput, where escape starts the fade-out, and a finished fade-out closes the
 * popup. The opinion button opens the feedback screen, fires the stored callback and closes at
 * once without fading, while the support button leaves the popup open. Each button logs a feature
 * hit under the Support context before acting.
 */
using System.Collections;
using UnityEngine;

public class OpinionHelpSupportPopup : AbstractPopup
{
    public enum ScreenState
    {
        FadeIn = 0,
        FadeOut = 1,
        WaitInput = 2,
        None = 3
    }

    public UIPanel _panel;

    public Clickable _opinionButton;
    public Clickable _helpSupportButton;
    public Clickable _closeButton;

    public UILabel _buttonOpinionText;
    public UILabel _opinionDescriptionText;
    public UILabel _buttonHelpSupportText;
    public UILabel _helpSupportDescriptionText;

    private System.Action _closeCallback;

    private float _currentTime = 0;

    public float _fadeInTime = 0;
    public AnimationCurve _fadeInCurve = null;

    public float _fadeOutTime = 0;
    public AnimationCurve _fadeOutCurve = null;

    private ScreenState _state = ScreenState.None;

    void Awake()
    {
        _panel.alpha = 0;
    }

    public override IEnumerator Init()
    {
        yield return null;
    }

    public override IEnumerator Exit()
    {
        yield return null;
    }

    /// <summary>
    /// Returns false during a fade, so repeated close requests while fading out are ignored. The
    /// timer resets only on success.
    /// </summary>
    public bool ChangeState(ScreenState state)
    {
        if (_state == ScreenState.None
            || _state == ScreenState.WaitInput)
        {
            _state = state;
            _currentTime = 0;

            return true;
        }

        return false;
    }

    void LateUpdate()
    {
        switch (_state)
        {
            case ScreenState.FadeIn:
                FadeIn();
                break;
            case ScreenState.FadeOut:
                FadeOut();
                break;
            case ScreenState.WaitInput:
                // Escape is watched only in WaitInput. It starts the same fade-out as the close
                // button but logs nothing.
                UpdateEscapeButton(CloseFadingOut);
                break;
        }
    }

    private void FadeIn()
    {
        // A fade time of 0 finishes on the first tick without evaluating the curve.
        if (_currentTime >= _fadeInTime)
        {
            _state = ScreenState.WaitInput;
        }
        else
        {
            _currentTime += Time.deltaTime;

            float percentage = _fadeInCurve.Evaluate(_currentTime / _fadeInTime);

            _panel.alpha = Mathf.Lerp(0, 1, percentage);
        }
    }

    private void FadeOut()
    {
        if (_currentTime >= _fadeOutTime)
        {
            _state = ScreenState.None;
            Close();
        }
        else
        {
            _currentTime += Time.deltaTime;

            float percentage = _fadeOutCurve.Evaluate(_currentTime / _fadeOutTime);

            _panel.alpha = Mathf.Lerp(1, 0, percentage);
        }
    }

    /// <summary>
    /// Fires the callback first, then closes at once, skipping the fade-out.
    /// </summary>
    void CloseSuccessPopup()
    {
        _closeCallback.Fire();

        Close();
    }


    void CloseFadingOut()
    {
        ChangeState(ScreenState.FadeOut);
    }

    void CloseButtonClick()
    {
        LogFeatureHit("CloseButton", ContextState.Support);
        CloseFadingOut();
    }

    /// <summary>
    /// closeCallback defaults to null and is used only on the opinion path through
    /// CloseSuccessPopup.
    /// </summary>
    public void SetupPopup(System.Action closeCallback = null)
    {
        _closeButton.AddMethodToCallOnClick(CloseButtonClick);

        _buttonOpinionText.text = LocationProvider.Instance.GetString("OpinionButton");
        _buttonHelpSupportText.text = LocationProvider.Instance.GetString("HelpSupportButton");

        _opinionDescriptionText.text = LocationProvider.Instance.GetString("OpinionDescription");
        _helpSupportDescriptionText.text = LocationProvider.Instance.GetString("HelpSuportDescription");

        _closeCallback = closeCallback;

        _opinionButton.AddMethodToCallOnClick(OpenOpinionScreen);
        _helpSupportButton.AddMethodToCallOnClick(OpenHelpSupportScreen);
    }

    void OpenOpinionScreen()
    {
        LogFeatureHit("OpinionScreenButton", ContextState.Support);
        WindowsManager.Instance.ShowFeedbackScreen();
        CloseSuccessPopup();
    }

    void OpenHelpSupportScreen()
    {
        LogFeatureHit("HelpSupportButton", ContextState.Support);
        OpenSupportWebPage();
    }

    /// <summary>
    /// Static, so no instance is needed. Brazil gets the Portuguese-language help-center path and
    /// every other country the default path.
    /// </summary>
    public static void OpenSupportWebPage()
    {
        if (LocationProvider.Instance.IsCountry("BR"))
        {
            Application.OpenURL("http://support.example/hc/pt-br");
        }
        else
        {
            Application.OpenURL("http://support.example/hc/");
        }
    }
}
