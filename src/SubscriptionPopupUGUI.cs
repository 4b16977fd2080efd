/*
 * Unity UI variant of the subscription popup exposing the same ISubscriptionPopup members. Only
 * the action storage, the button wiring, and the analytics and action execution in the button
 * callbacks do any work. SetupPopup keeps the action, runs the setup hooks in the same order as
 * the NGUI version and logs the show event. ChangeState always returns false and the close,
 * animation and restore methods have empty bodies, so there is no animation or state gate here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SubscriptionPopupUGUI : AbstractPopup, ISubscriptionPopup
{
	[SerializeField]
	protected SubscriptionButton _subscriptionButton;
	
	[SerializeField]
	protected SubscriptionButton _carrierButton;

	[SerializeField]
	protected SubscriptionButton _directBillingButton;
    
    [SerializeField]
    protected Button _clickHere;

    protected string _carrierSku;
    protected List<string> _dddNineDigits;
    protected Syvelix.BravaVo.SubscriptionAction.SubscriptionPopupFlowTemplate _flowTemplate;
    protected Syvelix.BravaVo.ShowSubscriptionPopupAction _showSubscriptionPopupAction;

    /// <summary>
    /// Wires the subscription button to Button01Callback and the carrier button to
    /// Button02Callback. _directBillingButton and Button03Callback are not bound here, and no text
    /// or price is written to the buttons.
    /// </summary>
    public void SetupButtons()
    {
        Action[] callbacks = { Button01Callback, Button02Callback };
        SubscriptionButton[] selectedButtons = { _subscriptionButton, _carrierButton };
        
        for (int i = 0; i < selectedButtons.Length; ++i)
        {
            selectedButtons[i].MethodToCallOnClick = callbacks[i];
        }

        SetupCustomButtons();
    }
	
    public override IEnumerator Init()
    {
        yield return null;
    }

    public override IEnumerator Exit()
    {
        yield return null;
    }
	
    public virtual void AnimationIn()
    {
    }

    public virtual void AnimationOut()
    {
    }
    
    /// <summary>
    /// There is no WaitInput check, so the callback runs on every tap, and the ClosePopupQuick it
    /// ends with has an empty body.
    /// </summary>
    public virtual void Button01Callback()
    { 
        var parameters = new Dictionary<string, string>();
        parameters.Add("button", "1");
        AnalyticsManager.Instance.LogEvent("Subscription- Popup button clicked", parameters, 1, true);

        if (_showSubscriptionPopupAction.SubscriptionAction01 != null && _showSubscriptionPopupAction.SubscriptionAction01.IsValid())
        {
            _showSubscriptionPopupAction.SubscriptionAction01.Execute();
        }
        
        ClosePopupQuick();
    }
    
    public virtual void Button02Callback()
    { 
        var parameters = new Dictionary<string, string>();
        parameters.Add("button", "2");
        AnalyticsManager.Instance.LogEvent("Subscription- Popup button clicked", parameters, 1, true);

        if (_showSubscriptionPopupAction.SubscriptionAction02 != null && _showSubscriptionPopupAction.SubscriptionAction02.IsValid())
        {
            _showSubscriptionPopupAction.SubscriptionAction02.Execute();
        }
        
        ClosePopupQuick();
    }
    
	public virtual void Button03Callback()
    { 
        var parameters = new Dictionary<string, string>();
        parameters.Add("button", "3");
        AnalyticsManager.Instance.LogEvent("Subscription- Popup button clicked", parameters, 1, true);

        if (_showSubscriptionPopupAction.SubscriptionAction03 != null && _showSubscriptionPopupAction.SubscriptionAction03.IsValid())
        {
            _showSubscriptionPopupAction.SubscriptionAction03.Execute();
        }

        ClosePopupQuick();
    }
    
    /// <summary>
    /// Returns false without recording the state, so the AnimationIn request in SetupPopup has no
    /// effect.
    /// </summary>
    public bool ChangeState(Syvelix.BravaVo.ScreenState state)
    {
        return false;
    }
    
    public void ClickHereCallback()
    {
    }
    
    public void ClosePopupHandler()
    {
    
    }
    
    public void ClosePopupQuick()
    {
    }
    
    public void SetupCustomButtons()
    {
    }
    
	public void SetupImages()
	{
	
	}
	
	public void SetupPopup(Syvelix.BravaVo.ShowSubscriptionPopupAction action)
	{
	    // The as cast leaves the field null for any action that is not a
	    // ShowOrlandoPromotionSubscriptionPopupAction.
	    _showSubscriptionPopupAction = action as Syvelix.BravaVo.ShowOrlandoPromotionSubscriptionPopupAction;
	    SetupTexts();
	    SetupImages();
	    SetupButtons();

	    var parameters = new Dictionary<string, string>();
	    parameters.Add("tela", Syvelix.BravaVo.SubscriptionUtils.GetStringOrigin());
	    AnalyticsManager.Instance.LogEvent("Subscription - Show Popup", parameters, 1, true);
	    ChangeState(Syvelix.BravaVo.ScreenState.AnimationIn);
	}

	public void SetupTexts()
	{
	}
}
