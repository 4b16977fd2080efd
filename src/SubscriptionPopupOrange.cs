/*
 * Orange layout of the subscription popup. SetupTexts copies title, subtitle and restore text from
 * the inherited popup action into the layout's labels. SetupImages hands off to the layout
 * components to place the content sprite.
 */
using UnityEngine;

using Exceptions;
using DownloadCache;

public class SubscriptionPopupOrange : SubscriptionPopup
{// Subscription com layout Novo > Laranja > Obeso 
	
	/**********************/
    /*      COMPONENTS    */
    /**********************/
	public OrangeTemplateComponents _layoutComponents;
	
	public override void SetupTexts()
	{
		var showSubscriptionPopupAction = this._showSubscriptionPopupAction;
				
		// Each label is optional, and an unassigned one is skipped rather than written.
		if (this._layoutComponents.Title != null)
		{
			this._layoutComponents.Title.text = showSubscriptionPopupAction.Title;
		}
		
		if (this._layoutComponents.Subtitle != null)
		{
			this._layoutComponents.Subtitle.text = showSubscriptionPopupAction.Subtitle;
		}
		
		if (this._layoutComponents.RestoreText != null)
		{
			this._layoutComponents.RestoreText.text = showSubscriptionPopupAction.RestoreButtonText;
		}
	}
	
    public override void SetupImages()
    {
        this._layoutComponents.SetupContentImage();
    }
}
