/*
 * Purple layout of the subscription popup. It copies the action's title, subtitle, three messages
 * and restore text into the layout labels, and lets the layout components place the content
 * sprite.
 */
using UnityEngine;

using Exceptions;
using DownloadCache;
using Syvelix.BravaVo;

public class SubscriptionPopupPurple : SubscriptionPopup
{
	/**********************/
    /*      COMPONENTS    */
    /**********************/
	
	public PurpleTemplateComponents _layoutComponents;
	
	public override void SetupTexts()
	{
		// The action must be a ShowPurpleSubscriptionPopupAction, and all six labels must be
		// assigned, since none is checked for null.
		var showSubscriptionPopupAction = this._showSubscriptionPopupAction as ShowPurpleSubscriptionPopupAction;

		this._layoutComponents.Title.text = showSubscriptionPopupAction.Title;
		this._layoutComponents.Subtitle.text = showSubscriptionPopupAction.Subtitle;
		this._layoutComponents.Text01.text = showSubscriptionPopupAction.Message1;
		this._layoutComponents.Text02.text = showSubscriptionPopupAction.Message2;
		this._layoutComponents.Text03.text = showSubscriptionPopupAction.Message3;
		this._layoutComponents.RestoreText.text = showSubscriptionPopupAction.RestoreButtonText;
	}
	
    public override void SetupImages()
    {
        this._layoutComponents.SetupContentImage();
    }
}
