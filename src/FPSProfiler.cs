/*
 * Shows a frame rate on the attached GUIText, averaged over each UpdateInterval seconds and tinted
 * by speed. Start checks for the component once and disables the script if it is missing. Update
 * then sums per-frame rates and, when the interval runs out, writes the average and resets the
 * counters.
 */
using UnityEngine;

public class FPSProfiler : MonoBehaviour
{
    private float _accumulated;
    private int _frames;
    private float _timeleft;
    public float UpdateInterval = 0.5f;

    private void Start()
    {
        if (!GetComponent<GUIText>())
        {
            Debug.Log("UtilityFramesPerSecond needs a GUIText component!");
            enabled = false;
            return;
        }

        _timeleft = UpdateInterval;
    }

    private void Update()
    {
        _timeleft -= Time.deltaTime;
        // Sums per-frame rates scaled by timeScale, so the shown value is the mean of those rates.
        _accumulated += (Time.timeScale / Time.deltaTime);
        ++_frames;

        if (_timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)
            float fps = _accumulated / _frames;
            string format = System.String.Format("{0:F2} FPS", fps);
            GetComponent<GUIText>().text = format;

            if (fps < 10)
                GetComponent<GUIText>().material.color = Color.red;
            else
                if (fps < 30)
                    GetComponent<GUIText>().material.color = Color.yellow;
                else
                    GetComponent<GUIText>().material.color = Color.green;

            _timeleft = UpdateInterval;
            _accumulated = 0.0f;
            _frames = 0;
        }
    }
}
