/*
 * Shows the redeem button row with its localized caption and relays the inner button's click to
 * whoever assigned TouchNotification; if nothing is assigned, the click does nothing.
 */
using System;
using UnityEngine;

public class ListItemRedeemCode : MonoBehaviour
{
	public UILabel _buttonText;
	public PromocodeScreenListButton _button;

	public Action TouchNotification;

	void Awake()
	{
		if(LocationProvider.Instance != null)
		{
			_buttonText.text = LocationProvider.Instance.GetString("PromocodeRedeemCode");
		}

		_button = _button.GetComponent<PromocodeScreenListButton>();
		_button.TouchNotification = TouchNotificationHandler;
	}

	void TouchNotificationHandler()
	{
		if (TouchNotification != null)
		{
			TouchNotification();
		}
	}
}
