/*
 * White layout of the subscription popup. The three action messages are merged into one label, and
 * the content sprite comes from the layout components. An optional terms button opens the legal
 * text popup.
 */
using UnityEngine;

using Exceptions;
using DownloadCache;
using Syvelix.BravaVo;

public class SubscriptionPopupWhite : SubscriptionPopup
{
	/**********************/
    /*      COMPONENTS    */
    /**********************/
	public WhiteTemplateComponents _layoutComponents;	
	public Clickable _termsAndConditions;
	
    public override void SetupTexts()
    {        
		var showSubscriptionPopupAction = this._showSubscriptionPopupAction as ShowWhiteSubscriptionPopupAction;
		
		var finalMessage = showSubscriptionPopupAction.Message1;
		// Messages 2 and 3 are appended on new lines only when non-empty, so "A", "", "C" gives
		// "A\nC".
		finalMessage += !string.IsNullOrEmpty(showSubscriptionPopupAction.Message2) ? "\n" + showSubscriptionPopupAction.Message2 : string.Empty;
		finalMessage += !string.IsNullOrEmpty(showSubscriptionPopupAction.Message3) ? "\n" + showSubscriptionPopupAction.Message3 : string.Empty;
		
		this._layoutComponents.Title.text = showSubscriptionPopupAction.Title;
		this._layoutComponents.Text01.text = finalMessage;
		this._layoutComponents.RestoreText.text = showSubscriptionPopupAction.RestoreButtonText;
    }
	
    public override void SetupImages() 
	{ 
		this._layoutComponents.SetupContentImage(); 
	}
	
	public override void SetupCustomButtons() 
	{
		// The terms button is optional; without it no callback is registered.
		if(_termsAndConditions != null)
		{
			this._termsAndConditions.AddMethodToCallOnClick(TermsAndConditionsCallback);
		}
	}
	
	protected void TermsAndConditionsCallback()
	{
		// Presses count only while the popup waits for input. The select sound plays only when an
		// AudioManager instance exists.
		if(_state == ScreenState.WaitInput)
		{
			if(AudioManager.Instance != null)
			{
				AudioManager.Instance.Play("Select");	
			}
			
			WindowsManager.Instance.ShowLegalTextInformationPopup();
		}
	}
}
