/*
 * Shows one of two language-specific popups once the world has started: the Portuguese one when
 * the device language name contains "Portuguese", and the English one otherwise. Showing a popup
 * records a PopupShown flag in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class PopupManager : MonoBehaviour
{

    public PopupController _popupcontrollerBR;
	public PopupController _popupcontrollerEN;
	
	public GameObject termsDialog;

	private bool _showPopup;
	public int maxTermsOfService = 3;

	void Awake()
	{
		_showPopup = 0 == PlayerPrefs.GetInt("PopupShown", 0); 
		_showPopup = false; 
	}

	IEnumerator Start()
	{	/** QA Wants the dialog to Show after 6 seconds */ 
		yield return new WaitForSeconds(6.0f);
		int timesShown = PlayerPrefs.GetInt("TermsOfServiceOK", 0); 
		if(timesShown < maxTermsOfService){

		}
	}

	void Update()
	{
		if (_showPopup && WorldManager.WorldStarted())
		{
			// Cleared first so the popup is shown once, not every frame.
			_showPopup = false;
			
			//based on System Language in device
			string systemLanguage = Application.systemLanguage.ToString();
            if (!string.IsNullOrEmpty(systemLanguage))
            {
                //Display Portuguese Language
                if (systemLanguage.Contains("Portuguese"))
                {
                    Show(false);
                }
                else
                {
                    Show(true);
                }
            }
            
		}
	}

	public void Show(bool en)
	{
		if(en)
		{
			_popupcontrollerEN.gameObject.SetActive(true);
		}
		else
		{
			_popupcontrollerBR.gameObject.SetActive(true);
		}
		
		// Saved immediately so the shown flag survives a restart.
		PlayerPrefs.SetInt("PopupShown", 1);
		PlayerPrefs.Save();
	}
}
