/*
 * On click, plays the select sound when an AudioManager exists and notifies TouchNotification;
 * with no listener it does nothing, not even the sound.
 */
using UnityEngine;

public class PromocodeScreenBackButton : MonoBehaviour
{
    public System.Action TouchNotification;

    void OnClick()
    {
        if (TouchNotification != null)
        {
			if(AudioManager.Instance != null)
			{
				AudioManager.Instance.Play("Select");
			}
            TouchNotification();
        }
    }
}
