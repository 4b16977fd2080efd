/*
 * A shop cart button on the top-right anchor is shown or hidden by subscription state. Start hides
 * it and registers Disable for unlock and Enable for lock notifications, and OnDestroy removes
 * both. RandomTvButton moves it between its two stored positions depending on video availability.
 */
using UnityEngine;
using Syvelix.BravaVo; 

public class ShopCartButton : FeatureBase
{
	private static ShopCartButton _instance;
	public UIAnchor _skinAnchor;
	public Vector3 _initialPosition;
	public Vector3 _finalPosition;
	private bool _clicked;
	private UIWidget _widget;
	
	private const string ClickButtonAudioKey = "EnterWagon";
	
	public static ShopCartButton Instance
    {
		get
        {
			return _instance;
		}
	}

	public bool Clicked
    {
		get
        {
			return _clicked;
		}
	}

	void Start()
    {
        InvertUI();
        _instance = this;
		_clicked = false;
		_widget = GetComponent<UIWidget>();
		Disable();

        if(SubscriptionManager.Instance != null)
        {
            SubscriptionManager.Instance.RegisterNotifyUnlock(Disable);
            SubscriptionManager.Instance.RegisterNotifyLock(Enable);
        }
    }

    void OnDestroy()
    {
        if (SubscriptionManager.Instance != null)
        {
            SubscriptionManager.Instance.UnregisterNotifyUnlock(Disable);
            SubscriptionManager.Instance.UnregisterNotifyLock(Enable);
        }
    }
    
    private void InvertUI()
    {
		_initialPosition.x = -_initialPosition.x;
		_finalPosition.x = -_finalPosition.x;
        
        UIAnchor anchor = transform.parent.GetComponent<UIAnchor>();
        anchor.side = UIAnchor.Side.TopRight;
    }
    
	public void MoveButtonRight(){
		transform.localPosition = _finalPosition;
		// Marks the widget as changed so the UI redraws it at the new position.
		if(_widget != null) _widget.MarkAsChanged();
	}
	
	public void MoveButtonLeft(){
		transform.localPosition = _initialPosition;
		if(_widget != null) _widget.MarkAsChanged();
	}

	public void Disable()
    {
		this.gameObject.SetActive(false);
	}
	
	public void Enable()
    {
        if (!SubscriptionManager.Instance.Subscribed)
        {
            _clicked = false;
            MoveButtonLeft();
            this.gameObject.SetActive(true);
            // Enabling the TV button in turn decides which of the two positions this button ends
            // up at.
            RandomTvButton.Instance.Enable();
        }
        this.gameObject.SetActive(false);
	}
	
	public void Refresh(){
		Enable ();
	}

	private void OnClick () {
		// A click logs the hit, plays the sound, records the shop cart origin, hands off to
		// ScenarioManager and logs the analytics event.
		LogFeatureHit(name, ContextState.World);
		_clicked = true;

		AudioManager.Instance.Play (ClickButtonAudioKey); 
        SubscriptionUtils.SetOrigin(SubscriptionUtils.OriginType.ShopCart, string.Empty);
		ScenarioManager.Instance.HandleOnClickShopCartButton();
		AdjustPlugin.Instance.LogEvent (AdjustEvent.CLICK_SHOPCART_BUTTON);
	}	
};
