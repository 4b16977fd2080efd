/*
 * Plays a voiced tutorial popup. Awake localises the label, starts the in animation and the sound,
 * and schedules a close one second after the sound stops, while SetupPopup fades the panel in. A
 * close triggered by the sound ending, a pause or the close control runs the out animation once,
 * then stops the sound and calls Close.
 */
using System.Collections;
using UnityEngine;

public class VideoWagonTutorialPopup : AbstractPopup
{
    [SerializeField]
    private string _textKey;

    [SerializeField]
    private string _soundId;

    [SerializeField]
    private UILabel _label;

    [SerializeField]
    private UIPanel _panel;

    [SerializeField]
    private Animation _animation;

    private bool _closing;

    public void SetupPopup()
    {
        StartCoroutine(_panel.AlphaFade(0, 1, .5f));
    }

    private void Awake()
    {
        _label.text = LocationProvider.Instance.GetString(_textKey);
        _panel.alpha = 0;
        _closing = false;
        _animation.Play("VideoWagonTutorialIn");
        AudioManager.Instance.Play(_soundId, false);

        // Checked right after Play. If the sound is not reported as playing, no automatic close is
        // scheduled.
        if (AudioManager.Instance.SoundPlaying(_soundId))
        {
            StartCoroutine(CloseAfterAudioEnds());
        }
    }

    private IEnumerator CloseAfterAudioEnds()
    {
        while (AudioManager.Instance.SoundPlaying(_soundId))
        {
            yield return null;
        }

        yield return new WaitForSeconds(1f);

        OnClosePressed();
    }

    public override IEnumerator Init()
    {
        yield return null;
    }

    public override IEnumerator Exit()
    {
        yield return null;
    }

    public void OnClosePressed()
    {
        // The _closing flag makes repeated triggers start the out animation only once.
        if (!_closing)
        {
            _closing = true;
            StartCoroutine(CloseAnimation());
        }
    }

    /// <summary>
    /// Closes when the app is paused, unlike the subscription popup, which closes on resume.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            OnClosePressed();
        }
    }

    private IEnumerator CloseAnimation()
    {
        yield return StartCoroutine(_animation.PlayUntilTheEnd("VideoWagonTutorialOut"));

        // Stopping the sound here matters when the popup closes before it has finished.
        AudioManager.Instance.Stop(_soundId);
        Close();
    }
}
