/*
 * White button that writes the price followed by the text. When an old price exists, it is shown
 * next to the new one along with a slice.
 */
using System;

using UnityEngine;

public class SubscriptionButtonWhite : SubscriptionButton
{
	//Os componentes da Popup White
	public UILabel _price;
	public UILabel _newPrice;
	public UILabel _oldPrice;
	public UILabel _slice;
	
	public override void SetButton(string text, string newPrice, string oldPrice)
	{
		if(String.IsNullOrEmpty(oldPrice))
		{
			_price.text = newPrice + " " + text;
			_newPrice.gameObject.SetActive(false);
			_oldPrice.gameObject.SetActive(false);
			_slice.gameObject.SetActive(false);
		}
		else
		{
			_price.gameObject.SetActive(false);
			_newPrice.text = newPrice + " " + text;
			_oldPrice.text = oldPrice;
			// The slice is one underscore shorter than the old price, so a five-character old
			// price gives four underscores.
			_slice.text = this.BuildSlice(oldPrice.Length);	
		}
	}
}
