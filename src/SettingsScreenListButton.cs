/*
 * List button that plays the select sound and calls TouchNotification on click, and does nothing
 * when no action is assigned.
 */
using UnityEngine;
using System;

public class SettingsScreenListButton : MonoBehaviour {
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
