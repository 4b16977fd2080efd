/*
 * Blinks _frame on and off every _period seconds while shown. Show activates the object and starts
 * Animate, whose first step hides the frame. Hide and OnDestroy set the stop flag and end all
 * coroutines.
 */
using System.Collections;
using UnityEngine;

public class VideoUnavailableController : MonoBehaviour
{
    public UISprite _frame;
    public float _period = 1f;
    private bool _stop;

    public void Hide()
    {
        this.Stop();
        base.gameObject.SetActive(false);
    }

    public void Play()
    {
        // Cleared so that a Play after Stop loops again.
        this._stop = false;
        base.StartCoroutine(this.Animate());
    }

    public void Show()
    {
        base.gameObject.SetActive(true);
        this.Play();
    }

    public void Stop()
    {
        this._stop = true;
        base.StopAllCoroutines();
    }

    public IEnumerator Animate()
    {
        bool enable = false;
        while (!this._stop)
        {
            this._frame.enabled = enable;
            enable = !enable;
            yield return new WaitForSeconds(this._period);
        }
    }

    private void OnDestroy()
    {
        this.Stop();
    }
}
