/*
 * Base class for subscription buttons. Subclasses override SetButton to fill their own labels, and
 * OnClick fires whatever action was put in MethodToCallOnClick.
 */
using System;

using UnityEngine;

public class SubscriptionButton : MonoBehaviour
{
	public Action MethodToCallOnClick;
    
    private const char SliceString = '_';

	public void SetPurpleButton(string title, string newPrice, string oldPrice)
	{
	}
	
	public virtual void SetButton(string text, string newPrice, string oldPrice)
	{}
	
	protected string BuildSlice(int length)
	{
		string _slice = string.Empty;
		
		// Builds length-1 underscores: 5 gives four, and 1 or less gives an empty string.
		for(int i = 0; i < length - 1; i++)
		{
			_slice = _slice + SliceString;
		}
		
		return _slice;
	}
	
	public void OnClick()
	{
		MethodToCallOnClick.Fire();
	}
}
