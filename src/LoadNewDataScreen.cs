/*
 * Shows a dimming overlay with a spinner while new content loads, driven by a state machine that
 * Update ticks. Load starts a fade-in, and when that ends the state becomes Updating and the
 * content tree is reloaded. With new content, videos are refreshed and the wagon, train and
 * random-TV button are reset before a fade-out closes the popup. With no new content it fades out
 * at once. ChangeState accepts changes only from None or Updating, so no request can interrupt a
 * fade.
 */
using System.Collections;
using UnityEngine;

public class LoadNewDataScreen : AbstractPopup
{
    public enum ScreenState
    {
        FadeIn = 0,
        FadeOut = 1,
        Updating = 2,
        None = 3
    }

    private float _currentTime = 0;

    public float _fadeInTime = 0;
    public AnimationCurve _fadeInCurve = null;

    public float _fadeOutTime = 0;
    public AnimationCurve _fadeOutCurve = null;

    public UIPanel _fadePanel = null;
    public UIPanel _spinnerPanel = null;

    private ScreenState _state = ScreenState.None;

    void Awake()
    {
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
            case ScreenState.Updating:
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

    void WorldDataUpdatedHandler(bool finished)
    {
        ChangeState(ScreenState.FadeOut);
    }

    public void Load()
    {
        ChangeState(ScreenState.FadeIn);
    }

    /// <summary>
    /// Returns false and ignores the request while fading in or out. A successful change also
    /// resets the fade timer.
    /// </summary>
    public bool ChangeState(ScreenState state)
    {
        if (_state == ScreenState.None
            || _state == ScreenState.Updating)
        {
            _state = state;
            _currentTime = 0;

            return true;
        }

        return false;
    }

    private void FadeIn()
    {
        // A fade-in time of 0 completes on the first tick without evaluating the curve.
        if (_currentTime >= _fadeInTime)
        {
            // The state becomes Updating before loading, so that ChangeState accepts the later
            // FadeOut request from the callback or from ResetTrain.
            _state = ScreenState.Updating;
			LoadData();
        }
        else
        {
            _currentTime += Time.deltaTime;

            // Elapsed time is divided by the fade length and shaped by the curve. For example, 0.3
            // s into a 0.6 s fade evaluates the curve at 0.5, and the result moves the overlay
            // alpha toward 0.65 and the spinner alpha toward 1.
            float percentage = _fadeInCurve.Evaluate(_currentTime / _fadeInTime);

            _fadePanel.alpha = Mathf.Lerp(0, 0.65f, percentage);
            _spinnerPanel.alpha = Mathf.Lerp(0, 1.0f, percentage);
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

            // Mirrors the fade-in: the overlay alpha drops from 0.65 and the spinner from 1 down
            // to 0, and Close follows when the time is up.
            float percentage = _fadeOutCurve.Evaluate(_currentTime / _fadeOutTime);

            _fadePanel.alpha = Mathf.Lerp(0.65f, 0, percentage);
            _spinnerPanel.alpha = Mathf.Lerp(1.0f, 0, percentage);
        }
    }

    private void LoadData()
    {
		MainContentController.Instance.LoadContentTree(true, 
			hasNewContent => 
			{
				if (hasNewContent)
				{
					StartCoroutine(LoadCharacters());
				}
				else
				{
					ChangeState(ScreenState.FadeOut);
				}
		});
    }

    private IEnumerator LoadCharacters()
    {

        yield return null;

        VideoManager videoManager = VideoManager.Instance;
        yield return StartCoroutine(videoManager.Refresh());

        WagonController.ResetLastClickedWagon();

		StartCoroutine(ResetTrain());
    }

	private IEnumerator ResetTrain()
	{
		// The train and button resets wait until the video group has loaded, and the fade-out is
		// requested last.
		yield return StartCoroutine(MainContentController.Instance.WaitForVideoGroupLoad());
        SkinnableLocomotiveController.ResetLocomotive();
        RandomTvButton.Instance.Disable();
        RandomTvButton.Instance.Enable();
        ChangeState(ScreenState.FadeOut);
	}
}
