/*
 * Back button that plays the select sound and runs TouchNotification when clicked, but only when
 * an action is assigned.
 */
using UnityEngine;
using System;

public class SettingsScreenBackButton : MonoBehaviour {
	public Action TouchNotification;

	private void OnClick() {
		if (TouchNotification != null) {
			
			if (AudioManager.Instance != null) {
				AudioManager.Instance.Play("Select", false);
			}
			
			TouchNotification();			
		}
	}
}
