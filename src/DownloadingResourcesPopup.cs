/*
 * Shows a small message banner while resources download and closes it once the video group has
 * loaded. SetupPopup sets the text, sizes the background to fit the screen and fades the panel in.
 * Update hides the banner by zero scale while any window is stacked on WindowsManager, and checks
 * about every five seconds whether loading is done; if it is, it marks the download as done and
 * closes. Exit fades out and then fires the finished callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class DownloadingResourcesPopup : AbstractPopup
{
    private const float _verificationTimeInterval = 5;

    public UIPanel _panel;
    public UILabel _text;
    public UISprite _background;

    /// <summary>
    /// Time since the last load check; it resets each time it reaches _verificationTimeInterval.
    /// </summary>
    private float _verificationDeltaTime;
    private Action OnFinished;

    private float _fadeInTime = 0.5f;
    private float _fadeOutTime = 1f;

    public void SetupPopup(string message, Action onFinished)
    {
        this._text.text = message;
        this.OnFinished = onFinished;
        this.Resize();

        this._panel.alpha = 0;
        StartCoroutine(FadeIn());
    }

    /// <summary>
    /// Polls every five seconds and marks the download as done, but does not close the popup.
    /// </summary>
    private IEnumerator AutoClose()
    {
        while (MainContentController.Instance.IsVideoGroupLoaded() == false)
        {
            yield return new WaitForSeconds(_verificationTimeInterval);
        }

        DownloadingResourcesFeedback.MarkDownloadOnlyOnceAsDone();
    }

    private IEnumerator FadeIn()
    {
        float currentTime = 0;

        while (currentTime < _fadeInTime)
        {
            // Alpha rises linearly with time: at 0.25 s of 0.5 it is 0.5.
            this._panel.alpha = currentTime / _fadeInTime;

            currentTime += Time.deltaTime;
            yield return null;
        }
    }

    private IEnumerator FadeOut()
    {
        float currentTime = 0;

        while (currentTime < _fadeOutTime)
        {
            // With the 1 s fade time, 0.25 s elapsed gives (1 - 0.25) / 1 = 0.75.
            this._panel.alpha = (1 - currentTime) / _fadeOutTime;

            currentTime += Time.deltaTime;
            yield return null;
        }
    }

    private void Resize()
    {
        // The background is 10% wider than the scaled label: width 400 at scale 1 gives 440.
        float textSize = (this._text.width * 1.1f) * _text.transform.localScale.x;
        float spaceSize = 0;
        float backgroundSize = textSize;
        backgroundSize += spaceSize;

        bool needToAdjustText = false;

        UIRoot root = NGUITools.FindInParents<UIRoot>(SceneManager.Instance.gameObject);
        int screenWidth = Syvelix.BravaVo.ScreenUtils.GetNGUIScreenWidth(root);

        // If the banner would be wider than the NGUI screen width, it is clamped to that width and
        // the label is wrapped instead.
        if (backgroundSize > screenWidth)
        {
            backgroundSize = screenWidth;
            needToAdjustText = true;
        }

        int background = (int)backgroundSize;
        this._background.width = background;

        // With spaceSize 0 and no clamping this centres the label: 440 gives -220 + 220 = 0.
        this._text.transform.localPosition = new Vector3(-background / 2f + 2 * spaceSize + textSize / 2, 
            0, 
            this._text.transform.localPosition.z);

        if(needToAdjustText)
        {
            // The width is divided by the label scale because NGUI label width is in local units;
            // ResizeHeight then lets the text wrap onto more lines.
            this._text.width = (int) (background / this._text.transform.localScale.x);
            this._text.overflowMethod = UILabel.Overflow.ResizeHeight;
            this._text.transform.localPosition = Vector3.zero;
            this._text.alignment = NGUIText.Alignment.Justified;
        }
    }

    public override IEnumerator Init()
    {
        yield return null;
    }

    public override IEnumerator Exit()
    {
        yield return StartCoroutine(FadeOut());
        OnFinished.Fire();
    }

    public void Update()
    {
        // The scale is set only when it changes, so the transform is not written every frame while
        // hidden.
        if (WindowsManager.Instance.GetStackSize() >= 1)
        {
            if (this.transform.localScale != Vector3.zero)
            {
                this.transform.localScale = Vector3.zero;
            }
        }
        else
        {
            this.transform.localScale = Vector3.one;
        }

        if(this._verificationDeltaTime >= _verificationTimeInterval)
        {
            this._verificationDeltaTime = 0;
            if (MainContentController.Instance.IsVideoGroupLoaded())
            {
                DownloadingResourcesFeedback.MarkDownloadOnlyOnceAsDone();
                this.Close();
            }
        }
        else
        {
            this._verificationDeltaTime += Time.deltaTime;
        }
    }

    public void LateUpdate()
    {
        this.UpdateEscapeButton(null);
    }
}
