/*
 * Relays the back button's click outward and fades its panel between zero and _alpha for the promo
 * code screen's fades.
 */
using UnityEngine;

public class PromocodeScreenBackButtonController : MonoBehaviour
{
    public System.Action TouchNotification;

    public UIPanel _panel;
    public PromocodeScreenBackButton _button;

    private float _alpha = 1f;

    void Awake()
    {
        // Starts hidden so the screen's fade-in begins from transparent.
        SetAlpha(0);

        _button = _button.GetComponent<PromocodeScreenBackButton>();
        _button.TouchNotification = TouchNotificationHandler;
    }

    void TouchNotificationHandler()
    {
        if (TouchNotification != null)
        {
            TouchNotification();
        }
    }

    public void FadeIn(float percent)
    {
        _panel.alpha = Mathf.Lerp(0, _alpha, percent);
    }

    public void FadeOut(float percent)
    {
        _panel.alpha = Mathf.Lerp(_alpha, 0, percent);
    }

    public void SetAlpha(float alpha)
    {
        _panel.alpha = alpha;
    }
}
