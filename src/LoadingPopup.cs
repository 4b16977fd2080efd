/*
 * Fades its own UIPanel in and out using durations and curves set on the component, ticked from
 * Update. Show starts a fade-in that ends in WaitInput, holding full opacity until Hide starts a
 * fade-out that closes the popup when done. ChangeState accepts any transition here, so Hide can
 * cut a fade-in short, and the fade-out always starts from alpha 1.
 */
using System.Collections;
using UnityEngine;

public class LoadingPopup : AbstractPopup
{
    public enum PopupState
    {
        FadeIn = 0,
        FadeOut = 1,
        WaitInput = 2,
        None = 3
    }

    private UIPanel _panel;

    private float _currentTime = 0;

    public float _fadeInTime = 0;
    public AnimationCurve _fadeInCurve = null;

    public float _fadeOutTime = 0;
    public AnimationCurve _fadeOutCurve = null;

    private PopupState _state = PopupState.None;

    void Awake()
    {
        // Needs a UIPanel on the same GameObject. The alpha starts at 0 so nothing is visible
        // before Show.
        _panel = gameObject.GetComponent<UIPanel>();
        _panel.alpha = 0f;
    }

    void Update()
    {
        switch (_state)
        {
            case PopupState.FadeIn:
                FadeIn();
                break;
            case PopupState.FadeOut:
                FadeOut();
                break;
            case PopupState.WaitInput:
                break;
        }
    }

    public override IEnumerator Init()
    {
        yield return null;
    }

    public override IEnumerator Exit()
    {
        yield return null;
    }

    public void Show()
    {
        ChangeState(PopupState.FadeIn);
    }

    public void Hide()
    {
        ChangeState(PopupState.FadeOut);
    }

    public void ChangeState(PopupState state)
    {
        _state = state;
        _currentTime = 0;
    }

    private void FadeIn()
    {
        // A duration of 0 completes on the first tick without dividing or evaluating the curve.
        if (_currentTime >= _fadeInTime)
        {
            _state = PopupState.WaitInput;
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
            _state = PopupState.None;
            Close();
        }
        else
        {
            _currentTime += Time.deltaTime;

            float percentage = _fadeOutCurve.Evaluate(_currentTime / _fadeOutTime);

            _panel.alpha = Mathf.Lerp(1, 0, percentage);
        }
    }
}
