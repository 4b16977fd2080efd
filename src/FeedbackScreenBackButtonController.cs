/*
 * Relays clicks from the back button to its own TouchNotification. The handler reads that field at
 * click time, so a listener set after Awake still receives clicks.
 */
using System;
using UnityEngine;

public class FeedbackScreenBackButtonController : MonoBehaviour
{
    public Action TouchNotification;

    public FeedbackScreenBackButton _button;

    private void Awake()
    {
        this._button = this._button.GetComponent<FeedbackScreenBackButton>();
        this._button.TouchNotification = this.TouchNotificationHandler;
    }

    private void TouchNotificationHandler()
    {
        if (this.TouchNotification != null)
        {
            this.TouchNotification();
        }
    }
}
