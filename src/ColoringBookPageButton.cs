/*
 * Page-turn button that forwards clicks to TouchNotification and plays its flip sound. Disabling
 * turns off its collider so clicks stop, and halves the sprite's alpha.
 */
using UnityEngine;
using System;

public class ColoringBookPageButton : MonoBehaviour {

	public Action TouchNotification;

	public string _flipPageSound;
	
	void OnClick()
	{
		TouchNotification();
		AudioManager.Instance.PlayWithDynamicAudioSource( _flipPageSound );
	}
	
	public void DisableButton()
	{
		gameObject.GetComponent<Collider>().enabled = false;
		gameObject.GetComponent< UISprite >().color = new Color( 1, 1, 1, 0.5f );
	}
	
	public void EnableButton()
	{
		gameObject.GetComponent<Collider>().enabled = true;
		gameObject.GetComponent< UISprite >().color = new Color( 1, 1, 1, 1.0f );
	}
}
