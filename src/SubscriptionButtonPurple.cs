/*
 * Purple button that shows either a single price or a new and old price pair.
 */
using System;

using UnityEngine;

public class SubscriptionButtonPurple : SubscriptionButton
{
	//Os componentes da Popup Purple
	public UILabel _title;
	public UILabel _price;
	public UILabel _newPrice;
	public UILabel _oldPrice;
	public UILabel _slice;
	
	public override void SetButton(string text, string newPrice, string oldPrice)
	{		
		// Without an old price, only _price is shown and the new, old and slice labels are hidden.
		// With an old price, _price is hidden and the other labels keep their current active
		// state.
		if(String.IsNullOrEmpty(oldPrice))
		{
			_title.text = text;
			_price.text = newPrice;
			_newPrice.gameObject.SetActive(false);
			_oldPrice.gameObject.SetActive(false);
			_slice.gameObject.SetActive(false);
		}
		else
		{
			_title.text = text;
			_newPrice.text = newPrice;
			_oldPrice.text = oldPrice;
			_price.gameObject.SetActive(false);	
		}
	}
}
