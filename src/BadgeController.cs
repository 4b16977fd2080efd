/*
 * Turns off the free, new and ready badge objects and the badge label; each of the three label
 * setters does the same by calling HideBadges.
 */
using UnityEngine;

public class BadgeController : MonoBehaviour {

	public GameObject _badgeFree;
	public GameObject _badgeNew;
	public GameObject _badgeReady;
	public UILabel _badgeLabel;
	
	public void HideBadges() {
		
		_badgeFree.SetActive(false);
		_badgeNew.SetActive(false);
		_badgeReady.SetActive(false);
		_badgeLabel.gameObject.SetActive(false);
	}
	
	public void SetFreeVideoLabel() 
	{
		HideBadges();
	}
	
	public void SetNewVideoLabel() {
		HideBadges();
	}
	
	public void SetVideoReadyLabel() {
		HideBadges();
	}
}
