/*
 * Orange button. The title always takes the text, and the price label is filled only when it
 * exists and newPrice is non-empty. oldPrice is ignored.
 */
using System;

using UnityEngine;

public class SubscriptionButtonOrange : SubscriptionButton
{
	//Os componentes da Popup Orange
	public UILabel _title;
	public UILabel _text;
	
	public override void SetButton(string text, string newPrice, string oldPrice)
	{
		_title.text = text;
		if(_text != null && !String.IsNullOrEmpty(newPrice))
			_text.text = newPrice;

	}
}
