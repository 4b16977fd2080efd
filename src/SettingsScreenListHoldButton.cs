/*
 * List button that also forwards press state and drag-out events. A drag-out is always reported as
 * false.
 */
using UnityEngine;
using System;

public class SettingsScreenListHoldButton : SettingsScreenListButton {

	public Action<bool> PressNotification;
	public Action<bool> DragOutNotification;

	private void OnPress(bool isPressed) {
		if (PressNotification != null) {
			PressNotification(isPressed);
		}
	}

	private void OnDragOut() {
		if (DragOutNotification != null) {
			DragOutNotification(false);
		}
	}
}
