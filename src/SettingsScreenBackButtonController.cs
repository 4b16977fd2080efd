/*
 * Wraps a SettingsScreenBackButton. It lets callers set that button's click action and fade its
 * sprite's alpha.
 */
using UnityEngine;
using System;

public class SettingsScreenBackButtonController : MonoBehaviour {
	public Action TouchNotification;
	public SettingsScreenBackButton _button;
	public UISprite _sprite;

	void Awake() {
		_button = this._button.GetComponent<SettingsScreenBackButton>();
	}

	public void SetTouchNotification(Action touchNotification) {
		_button.TouchNotification = touchNotification;
	}

	public void SetAlpha(float alpha) {
		_sprite.alpha = alpha;
	}
}
