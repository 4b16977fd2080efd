/*
 * Plays hide and show sounds on request, and on press logs an analytics interaction and plays its
 * animation.
 */
using UnityEngine;

public class FlowerController : InteractableItem
{
	public void Hide()
	{
        AudioManager.Instance.Play("HideFlower");
	}

	public void Show()
	{
        AudioManager.Instance.Play("ShowFlower");
	}

    void OnPress(bool isDown)
	{
		if(isDown)
		{
            LogInteraction("Flower/Grass");
	        GetComponent<Animation>().Play();
		}
	}
}
