/*
 * Relays a click to TouchNotification, playing the Select sound first when an audio manager
 * exists; with no listener, a click does nothing.
 */
using UnityEngine;
using System;

public class AlertButton : MonoBehaviour
{
	public Action TouchNotification;

	private void OnClick()
	{
		if (TouchNotification != null)
		{
			if (AudioManager.Instance != null)
			{
				AudioManager.Instance.Play("Select");
			}
			TouchNotification();
		}
	}
}
