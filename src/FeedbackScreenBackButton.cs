/*
 * Receives NGUI OnClick messages and, when a listener is set, plays the "Select" sound if audio
 * exists and then calls the listener.
 */
using System;
using UnityEngine;

public class FeedbackScreenBackButton : MonoBehaviour
{
	public Action TouchNotification;

    private void OnClick()
    {
        if(this.TouchNotification != null)
        {

            if(AudioManager.Instance != null)
            {
                AudioManager.Instance.Play("Select", false);
            }

            this.TouchNotification();
        }
    }
}
