/*
 * Send-feedback row: sets localized texts and forwards its button's touch to the TouchNotification
 * listener, if one is attached.
 */
using UnityEngine;

public class ListItemSendFeedback : MonoBehaviour {

    public UILabel _title;

    public UILabel _buttonText;

    public FeedbackScreenListButton _button;

    public System.Action TouchNotification;

    // Use this for initialization
    void Awake () {
        if (LocationProvider.Instance != null)
        {
            _title.text = LocationProvider.Instance.GetString("FeedbackNoSpam");
            _buttonText.text = LocationProvider.Instance.GetString("FeedbackSend");
        }

        _button = _button.GetComponent<FeedbackScreenListButton>();
        // The handler reads TouchNotification on each touch, so a listener set after Awake is
        // still called.
        _button.TouchNotification = TouchNotificationHandler;
    }

    void TouchNotificationHandler()
    {
        if (TouchNotification != null)
            TouchNotification();
    }
}
