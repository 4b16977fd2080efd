/*
 * Feedback rating row: each toggle button reports its rating, and the row keeps only the latest
 * one selected. It also plays a glow sequence, one button after another, and signals
 * GlowButtonsEnded after the last button.
 */
using UnityEngine;

public class ListItemAvaliation : MonoBehaviour {

    public UILabel _title;
    public string _titleKey;
    public FeedbackScreenToggleButton[] _buttons;

    private int _avaliation;
    public int Avaliation
    {
        get
        {
            return _avaliation;
        }
    }
    private int _nextButtonIdx;
    public System.Action GlowButtonsEnded;

    void Awake()
    {
        if (LocationProvider.Instance != null)
        {
            _title.text = LocationProvider.Instance.GetString(_titleKey);
        }

        foreach(FeedbackScreenToggleButton b in _buttons)
        {
            b.TouchNotification = TouchNotificationHandler;
            b.GlowAnimationMiddleWarning = GlowAnimationMiddleWarningHandler;
        }
    }

    /// <summary>
    /// Ratings are 1-based and the button index is the rating minus 1, so choosing 3 after 2 turns
    /// off button 1; 0 means no rating yet.
    /// </summary>
    void TouchNotificationHandler(int avaliation)
    {
        if (_avaliation != avaliation)
        {
            if (_avaliation != 0)
            {
                _buttons[_avaliation - 1].CurrentState = false;
            }
            _avaliation = avaliation;
        }
    }

    void GlowAnimationMiddleWarningHandler()
    {
        _nextButtonIdx++;
        if (_nextButtonIdx < _buttons.Length)
        {
            _buttons[_nextButtonIdx].Glow();
        }
        else
        {
            _nextButtonIdx = 0;
            if (GlowButtonsEnded != null)
            {
                GlowButtonsEnded();
            }
        }
    }

    public bool HasAvaliation()
    {
        return _avaliation > 0;
    }

    public void GlowButtons()
    {
        // Starts the sequence only when none is running; each button's middle-of-glow warning
        // triggers the next one.
        if(_nextButtonIdx == 0)
        {
            _buttons[0].Glow();
        }
    }
}
