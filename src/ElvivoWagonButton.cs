/*
 * Opens the Elvivo popup on click, passing the Character Car label.
 */
using UnityEngine;

public class ElvivoWagonButton : MonoBehaviour 
{
	public void OnClick()
	{
        WindowsManager.Instance.ShowElvivoPopup("Character Car");
	}
}
