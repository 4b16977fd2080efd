/*
 * Full-screen wait overlay: a dimming panel and a spinner fade in, stay while work runs, then fade
 * out and close the popup. Update drives a state machine that goes from None to FadeIn to Waiting
 * to FadeOut and back to None. Each fade samples its curve at elapsed time over its duration.
 * ChangeState only accepts a new state from None or Waiting, so a running fade is never cut short.
 * Hide therefore waits in a coroutine until the fade-in has finished before starting the fade-out.
 */
using UnityEngine;
using System.Collections;

public class FullScreenWaitPopup : AbstractPopup
{
    public enum ScreenState
    {
        FadeIn,
        FadeOut,
        Waiting,
        None
    }

    private float _currentTime;

    public float _fadeInTime;
    public AnimationCurve _fadeInCurve;
    public float _fadeOutTime;
    public AnimationCurve _fadeOutCurve;
    public UIPanel _fadePanel;
    public UIPanel _spinnerPanel;

    private FullScreenWaitPopup.ScreenState _state = FullScreenWaitPopup.ScreenState.None;

    void Awake()
    {
        // apenas por protecao. o popup ja abre com alpha=0
        _fadePanel.alpha = 0;
        _spinnerPanel.alpha = 0;
    }

    void Update()
    {
        switch (_state)
        {
            case ScreenState.FadeIn:
                FadeIn();
                break;
            case ScreenState.FadeOut:
                FadeOut();
                break;
            case ScreenState.Waiting:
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

    private void WorldDataUpdatedHandler(bool finished)
    {
        ChangeState(ScreenState.FadeOut);
    }

    public void Show(System.Action onClose)
    {
        ChangeState(ScreenState.FadeIn);
    }

    public void Hide()
    {
        StartCoroutine(HideWithFade());
    }

    private IEnumerator HideWithFade()
    {
        while (_state != ScreenState.None && _state != ScreenState.Waiting)
        {
            yield return null;
        }

        ChangeState(ScreenState.FadeOut);
    }

    private bool ChangeState(ScreenState state)
    {
        // Rejects transitions while a fade runs, and resets the clock so the next fade starts at
        // the beginning of its curve.
        if (_state == ScreenState.None || _state == ScreenState.Waiting)
        {
            _state = state;
            _currentTime = 0;
            return true;
        }

        return false;
    }

    private void FadeIn()
    {
        if (_currentTime >= _fadeInTime)
        {
            _state = ScreenState.Waiting;
        }
        else
        {
            _currentTime += Time.deltaTime;
            float value = _fadeInCurve.Evaluate(_currentTime / _fadeInTime);
            // Example: with a fade-in time of 0.5 s and 0.25 s elapsed, the curve is sampled at
            // 0.5 and its value maps the dim panel into 0 to 0.65 alpha and the spinner into 0 to
            // 1.
            _fadePanel.alpha = Mathf.Lerp(0, 0.65f, value);
            _spinnerPanel.alpha = Mathf.Lerp(0, 1f, value);
        }
    }

    private void FadeOut()
    {
        if (_currentTime >= _fadeOutTime)
        {
            // Reset to None before Close so a later Show can start a new fade-in through
            // ChangeState.
            _state = ScreenState.None;
            Close();
        }
        else
        {
            _currentTime += Time.deltaTime;
            float value = _fadeOutCurve.Evaluate(_currentTime / _fadeOutTime);
            _fadePanel.alpha = Mathf.Lerp(0.65f, 0, value);
            _spinnerPanel.alpha = Mathf.Lerp(1f, 0, value);
        }
    }
}
