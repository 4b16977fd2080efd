/*
 * Fills a scroll view with one button per language. Each button changes the language and closes
 * this popup; the settings back button and Disagree close it as well.
 */
using System.Collections;
using UnityEngine;

public class LanguageBluePopup : AbstractPopup
{
	public UIPanel _panel;
	
	public SettingsScreenBackButtonController _backButtonController;
	
	public UIScrollView _listDraggablePanel;
	public GameObject _languageButtonPrefab;
	
	public UILabel _title;
	
	public void SetupPopup()
	{
		_backButtonController.SetAlpha(1f);
		_backButtonController.SetTouchNotification(Close);
		
		_title.text = LocationProvider.Instance.GetString("LanguageTitle");

		_listDraggablePanel.ResetPosition();

		// Languages are placed from the last element backwards, 220 units apart: the last one sits
		// at y 0, the one before it at y 220, and so on.
		int index = 0;
		for(int i = Language.Elements.Length - 1; i >= 0; i--)
		{
			Language language = Language.Elements[i];
			GameObject masterItem = (GameObject)GameObject.Instantiate(_languageButtonPrefab);
			masterItem.transform.parent = _listDraggablePanel.transform;
			masterItem.transform.localPosition = new Vector3(0.0f, 220.0f * index, -1.0f);
			masterItem.transform.localScale = Vector3.one;
			
			masterItem.GetComponent<LanguageButton>().Setup(language, Close);
			
			index ++;
		}

		// Reset again after the items are added so the scroll bounds include them.
		_listDraggablePanel.ResetPosition();
	}
	
	public override IEnumerator Init()
	{
		yield return null;
	}
	
	public override IEnumerator Exit()
	{
		yield return null;
	}
	
	public void Disagree()
	{
		// Close
		Close();
		
		// Fire sound
		if(AudioManager.Instance != null)
		{
			AudioManager.Instance.Play("Select", false);
		}
	}
}
