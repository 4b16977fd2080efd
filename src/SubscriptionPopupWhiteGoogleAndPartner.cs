/*
 * White layout with an added partner button, used for Google and partner carrier flows. Setup, the
 * restore link and the partner button each branch on region. In North Latam or the South Cone, the
 * partner button shows a localized label, terms are hidden and carrier flows go through the Latam
 * controller. Elsewhere, a partner texture is shown and the action's carrier hub runs directly. A
 * SymetixMX template skips the region check for the partner button.
 */
using UnityEngine;

using Exceptions;
using DownloadCache;
using Syvelix.BravaVo;

public class SubscriptionPopupWhiteGoogleAndPartner : SubscriptionPopupWhite
{
	/**********************/
    /*      COMPONENTS    */
    /**********************/
	public Clickable _partnerButton;
	public UILabel _partnerLabel;
	public UITexture _partnerTexture;
	public UISprite _restoreButtonBackground;
	
	public override void SetupCustomButtons() 
	{
		// The base call registers the terms callback first; in the two regions the terms button is
		// then hidden.
		base.SetupCustomButtons();
		
		if(_clickHere != null)
		{
			_clickHere.gameObject.SetActive(true);
		}
		
		this._partnerButton.AddMethodToCallOnClick(this.OnPartnerButtonPressed);
		
		if(LocationProvider.Instance.IsNorthLatam() || LocationProvider.Instance.IsSouthCone())
		{
			this._partnerLabel.text = LocationProvider.Instance.GetString("CarrierKey");
			this._partnerTexture.gameObject.SetActive(false);
			
			if(_termsAndConditions != null)
			{
				this._termsAndConditions.gameObject.SetActive(false);
			}
		}
		
		else
		{
			this._partnerLabel.gameObject.SetActive(false);
			this._partnerTexture.gameObject.SetActive(true);
		}
		
		// The restore background is optional. It is shown, with white restore text, only in North
		// Latam.
		if(_restoreButtonBackground != null)
		{
			if(LocationProvider.Instance.IsNorthLatam())
			{
				this._layoutComponents.RestoreText.color = Color.white;
				this._restoreButtonBackground.gameObject.SetActive(true);
			}
			
			else
			{
				this._restoreButtonBackground.gameObject.SetActive(false);
			}
		}
	}
	
	public override void ClickHereCallback()
	{
		// Ignored unless the popup is waiting for input. The popup closes after either restore
		// path has been started.
		if(_state == ScreenState.WaitInput)
		{
			if(LocationProvider.Instance.IsNorthLatam() || LocationProvider.Instance.IsSouthCone())
			{		
				var controller = SubscriptionFactory.CreateRestoreSubscriptionControllerKiwiSBS(string.Empty);
				controller.Restore();
			}
			
			else
			{
				WindowsManager.Instance.ShowRestoreSubscriptionPartnerPopup();
			}		
			
			this.ClosePopupHandler();
		}
	}
	
	private void OnPartnerButtonPressed()
	{
		// Symetix MX takes its own flow. Other templates need the action to be a
		// ShowWhiteGoogleAndPartnerPopupAction.
		if(this._showSubscriptionPopupAction.Template == Syvelix.BravaVo.ShowSubscriptionPopupAction.SubscriptionPopupTemplate.SymetixMX)
		{
			var controller = SubscriptionFactory.CreateSymetixMXSubscriptionController(_showSubscriptionPopupAction);
			
			// In both branches the popup is closed before the next flow executes.
			this.ClosePopupHandler();
			
			controller.Execute();	
		}
		
		else
		{
			var showSubscriptionPopupAction = this._showSubscriptionPopupAction as Syvelix.BravaVo.ShowWhiteGoogleAndPartnerPopupAction;
		
			this.ClosePopupHandler();
			
			// In the two regions, the carrier hub action is wrapped in a Latam controller with the
			// Blue flow template. Other regions execute the carrier hub action directly.
			if(LocationProvider.Instance.IsNorthLatam() || LocationProvider.Instance.IsSouthCone())
			{
				var nextAction = showSubscriptionPopupAction.CarrierHubAction;
				
				var controller = SubscriptionFactory.CreateSubscriptionControllerLatam(false, nextAction, SubscriptionAction.SubscriptionPopupFlowTemplate.Blue, false);
						
				controller.Execute();
			}
			
			else
			{
				showSubscriptionPopupAction.CarrierHubAction.Execute();
			}
		}
	}
}
