/*
 * Calls whatever handler is assigned to TouchNotification when clicked.
 */
using UnityEngine;

public class BackButton : MonoBehaviour
{
	public System.Action TouchNotification;
	
	public UISprite _sprite;
	
	public void OnClick()
	{
		TouchNotification();
	}
}
