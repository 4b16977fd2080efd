/*
 * Fades three panels together: the dimming panel toward half opacity and the background and
 * content panels toward full. All three start hidden in Awake.
 */
using UnityEngine;

public class PromocodeScreenContentController : MonoBehaviour
{
    public UIPanel _fadePanel;
	public UIPanel _contentBgPanel;
    public UIPanel _contentPanel;

    private float _fadePanelAlpha = 0.5f;
	private float _contentBgPanelAlpha = 1.0f;
    private float _contentPanelAlpha = 1.0f;

    void Awake()
    {
        _fadePanel.alpha = 0;
		_contentBgPanel.alpha = 0;
		_contentPanel.alpha = 0;
    }

    /// <summary>
    /// Example: a percent of 0.5 gives the dimming panel 0.25 and the other two 0.5; FadeOut
    /// mirrors this from those peaks down to zero.
    /// </summary>
    public void FadeIn(float percent)
    {
        _fadePanel.alpha = Mathf.Lerp(0, _fadePanelAlpha, percent);
		_contentBgPanel.alpha = Mathf.Lerp(0, _contentBgPanelAlpha, percent);
        _contentPanel.alpha = Mathf.Lerp(0, _contentPanelAlpha, percent);
    }

    public void FadeOut(float percent)
    {
        _fadePanel.alpha = Mathf.Lerp(_fadePanelAlpha, 0, percent);
		_contentBgPanel.alpha = Mathf.Lerp(_contentBgPanelAlpha, 0, percent);
        _contentPanel.alpha = Mathf.Lerp(_contentPanelAlpha, 0, percent);
    }
}
