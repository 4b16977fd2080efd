/*
 * Shows a premium prompt whose colours, icon and localized texts come from a modifier entry.
 * ApplyModifier picks that entry from subscription state, a stored Elvivo flag, the location and a
 * Christmas check. Start hides the button and registers with SubscriptionManager: lock calls
 * Enable and unlock calls NotifyUnlockBehavior, and both reapply the modifier before deciding
 * visibility. Enable plays the Animate intro until it has completed once, widening the background
 * to the width Resize computes from the texts. WorldManager drag callbacks set a target alpha that
 * Update eases the panel toward. Clicks open the Elvivo popup or the shop flow.
 */
using System.Collections;
using UnityEngine;
using Syvelix.BravaVo;
using System;

/// <summary>
/// Premium button whose colours, icon and text come from a modifier: Elvivo, Christmas or
/// Default.
/// </summary>
public class GoPremiumButton : FeatureBase, ILanguageChangeListener
{
    #region Constants

    private const string ClickButtonAudioKey = "EnterWagon";

    private const float alphaScrolling = 0.4f;
    private const float alphaStatic = 1;
    private const float expansionTime = 0.2f;

	private const float fadeInTime = 1;

    #endregion

    #region Static properties

    /// <summary>
    /// Set in Start, so Instance is null until this component's Start has run.
    /// </summary>
    private static GoPremiumButton _instance;

    public static GoPremiumButton Instance
    {
        get
        {
            return _instance ;
        }
    }

    #endregion

	#region Serialized properties

	[SerializeField]
	private UILabel _title;

	[SerializeField]
	private UILabel _message;

	[SerializeField]
	private UIWidget _background;

	[SerializeField]
	private UIWidget _icon;

	[SerializeField]
	private UIPanel _panel;

	[SerializeField]
	private UIPanel _titlePanel;

	[SerializeField]
	private UIPanel _messagePanel;

	[SerializeField]
	private GoPremiumButtonModifierData[] _modifiers;
	
	#endregion

	#region Public properties

	/// <summary>
	/// True after a non-Elvivo click; Enable resets it.
	/// </summary>
	public bool Clicked
    {
        get
        {
            return _clicked;
        }
    }

    #endregion

    #region Private properties

    private bool _clicked;
    /// <summary>
    /// Set in Awake and cleared at the end of Animate, so later Enable calls skip the intro.
    /// </summary>
    private bool _needToAnimate;

	private UIBasicSprite _newIcon;
	private GoPremiumButtonModifierData _currentModifier;
	/// <summary>
	/// Starts at 0, which keeps Update's fade idle until the first drag callback sets a target.
	/// </summary>
	private float _targetAlpha;
	private string _titleKey = "GoPremiumButtonTitleKey";
	private string _messageKey = "GoPremiumButtonMessageKey";
	/// <summary>
	/// Alpha change per second: going from 1 down to 0.4 takes 0.3 s at -2, and coming back up
	/// takes 1.2 s at 0.5.
	/// </summary>
	private float fadeOutRate = -2f;
	private float fadeInRate = 0.5f;

    #endregion

    #region Lifecycle

    private void Awake()
    {
        _needToAnimate = true;
		ApplyModifier();
    }

	/// <summary>
	/// Tries Elvivo, then Christmas, then Default. It restyles the button only when the chosen type
	/// differs from the current one, so repeated calls from Enable and NotifyUnlockBehavior don't
	/// recreate the icon copy.
	/// </summary>
	private void ApplyModifier()
	{
		GoPremiumButtonModifierData newModifier = null;

		// Elvivo applies only to subscribed users in Brazil while the stored popup flag is still
		// true.
		if(SubscriptionManager.Instance.Subscribed && ShouldShowElvivoPopup() && LocationProvider.Instance.IsCountry("BR"))
		{
			newModifier = GetModifierByType(GoPremiumButtonModifierData.ModifierType.Elvivo);
		}
		else if(ScenarioManager.Instance.IsChristmasPromotion())
		{
			newModifier = GetModifierByType(GoPremiumButtonModifierData.ModifierType.Christmas);
		}
		else
		{
			newModifier = GetModifierByType(GoPremiumButtonModifierData.ModifierType.Default);
		}

		//Only updates modifier if it's state changed
		if(_currentModifier == null || newModifier.Type != _currentModifier.Type)
		{
			_currentModifier = newModifier;
			
			// A previous modifier's icon copy is destroyed before a new one is made.
			if(_newIcon != null)
			{
				UnityEngine.Object.Destroy(_newIcon.gameObject);
				_newIcon = null;
			}
			
			if(_currentModifier.Type == GoPremiumButtonModifierData.ModifierType.Default)
			{
				_icon.alpha = 1;
				_icon.gameObject.SetActive(true);
			}
			else
			{
				// The base icon is only made transparent, so Resize still counts its localSize.
				_icon.alpha = 0;
				_newIcon = (UnityEngine.Object.Instantiate(_currentModifier.NewIcon) as UIBasicSprite).GetComponent<UIBasicSprite>();
				
				UIAnchor anchor = _newIcon.gameObject.GetComponent<UIAnchor>();
				anchor.container = _background.gameObject;
				_newIcon.transform.SetParentAndCopyTransform(this.transform);
				_newIcon.gameObject.SetActive(true);
			}
			
			_title.color = _currentModifier.HeaderTextTintColor;
			_background.color = _currentModifier.BackgroundTintColor;
			_message.color = _currentModifier.FooterTextTintColor;

			_titleKey = _currentModifier.TitleKey;
			_messageKey = _currentModifier.MessageKey;
			_title.text = LocationProvider.Instance.GetStringOrReturnTheKey(_titleKey);
			_message.text = LocationProvider.Instance.GetStringOrReturnTheKey(_messageKey);

			Resize();
		}
	}

	private bool ShouldShowElvivoPopup()
	{
		// The stored string defaults to "true". Convert.ToBoolean accepts "true" or "false" in any
		// letter case and throws FormatException for other text.
		return Convert.ToBoolean(PlayerPrefs.GetString("ShouldShowElvivoPopup", "true"));
	}

	/// <summary>
	/// Returns the first entry of the given type, or null when there is none. ApplyModifier
	/// dereferences the result, so _modifiers needs an entry for each type it can select.
	/// </summary>
	private GoPremiumButtonModifierData GetModifierByType(GoPremiumButtonModifierData.ModifierType type)
	{
		foreach(GoPremiumButtonModifierData modifier in _modifiers)
		{
			if(modifier.Type == type)
			{
				return modifier;
			}
		}

		return null;
	}

    private void Start()
    {
        _instance = this;
        _clicked = false;
		_title.text = LocationProvider.Instance.GetStringOrReturnTheKey(_titleKey);
		_message.text = LocationProvider.Instance.GetStringOrReturnTheKey(_messageKey);
        Resize();

        // Deactivating the object also triggers OnDisable and stops Update until the lock callback
        // calls Enable.
        Disable();

        //Calling here for garanting 'SubscriptionManager' availability
        if (SubscriptionManager.Instance != null)
        {
            SubscriptionManager.Instance.RegisterNotifyUnlock(this.NotifyUnlockBehavior);
            SubscriptionManager.Instance.RegisterNotifyLock(this.Enable);
        }
        
        // Plain assignment replaces whatever handlers were stored there before.
        WorldManager.OnDragStart = FadeOut;
        WorldManager.OnDragFinish = FadeIn;


    }

    void FadeOut()
    {
        _targetAlpha = alphaScrolling;
    }

    void FadeIn()
    {
        _targetAlpha = alphaStatic;
    }

    void Update()
    {
        // Moves alpha toward _targetAlpha each frame. A value past the target is clamped on the
        // next frame: for example, 0.41 - 2 × 0.016 ≈ 0.378, which then snaps to 0.4.
        if(_panel.alpha != _targetAlpha && _targetAlpha > 0)
        {
	        if(_targetAlpha == alphaScrolling)
	        {
		        if(_panel.alpha < alphaScrolling)
		        {
			        _panel.alpha = alphaScrolling;
		        }
		        else
		        {
			        _panel.alpha += Time.deltaTime * fadeOutRate;
		        }
	        }
	        else
	        {
		        if(_panel.alpha > alphaStatic)
		        {
			        _panel.alpha = alphaStatic;
		        }
		        else
		        {
			        _panel.alpha += Time.deltaTime * fadeInRate;
		        }
	        }
        }
	}

	private void Resize()
	{
		// Example: message width 200, title width 150 and font size 50 give max(140, 120) = 140
		// and a ratio of 2. That makes 280, plus icon width 60, plus 70, for a total of 410.
		float fontRatio = 100f / _message.fontSize;
		float wider = GetWiderTextSize();
		float realWidthLabel = wider * fontRatio;
        float size = realWidthLabel + _icon.localSize.x + 70;

		_background.width = (int)size;
	}

	private float GetWiderTextSize()
	{
		return Mathf.Max(_message.width * 0.7f, _title.width * 0.8f);
	}


	private void OnDestroy() {
        if(SubscriptionManager.Instance != null)
        {
            SubscriptionManager.Instance.UnregisterNotifyUnlock(this.NotifyUnlockBehavior);
            SubscriptionManager.Instance.UnregisterNotifyLock(this.Enable);
        }
	}

	/// <summary>
	/// Language listening is tied to the active state, so while the button is hidden it gets no
	/// LanguageChanged calls.
	/// </summary>
	public void OnEnable()
	{
		if(LocationProvider.Instance != null)
		{
			LocationProvider.Instance.RegisterLanguageChangeListener(this);
		}
	}
	
	public void OnDisable()
	{
		if(LocationProvider.Instance != null)
		{
			LocationProvider.Instance.UnregisterLanguageChangeListener(this);
		}
	}

	#endregion

	#region Public methods

	/// <summary>
	/// Registered in Start as SubscriptionManager's unlock callback.
	/// </summary>
	public void NotifyUnlockBehavior()
    {
		ApplyModifier();

		// After unlocking the button stays visible only for an active Elvivo modifier with the
		// popup still pending.
		if(IsElvivoModifier() == false || ShouldShowElvivoPopup() == false)
		{
        	Disable();
		}
    }

	private bool IsElvivoModifier()
	{
		if(_currentModifier != null && _currentModifier.Type == GoPremiumButtonModifierData.ModifierType.Elvivo)
		{
			return true;
		}

		return false;
	}

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    public void Enable()
    {
		// Shows for non-subscribers or for a pending Elvivo offer; otherwise the call does
		// nothing.
		if(SubscriptionManager.Instance.Subscribed == false || (IsElvivoModifier() && ShouldShowElvivoPopup()))
		{
			ApplyModifier();
			_clicked = false;
			gameObject.SetActive(true);

			// StartCoroutine needs an active object; activeInHierarchy stays false under an
			// inactive parent even after SetActive(true).
			if(_needToAnimate && gameObject.activeInHierarchy)
			{
				StartCoroutine(Animate());
			}
		}
    }

    public void Refresh()
    {
        Enable();
    }

    #endregion

    #region Event listeners

    private void OnClick()
    {
		LogFeatureHit(this.name, FeatureBase.ContextState.World);

        AudioManager.Instance.Play(ClickButtonAudioKey);

		// Elvivo clicks open the Elvivo popup and leave Clicked false; other modifiers go to the
		// shop flow and log the click event.
		if(_currentModifier != null && _currentModifier.Type == GoPremiumButtonModifierData.ModifierType.Elvivo)
		{
			WindowsManager.Instance.ShowElvivoPopup("Home Label");
		}
		else
		{
	        _clicked = true;
	        SubscriptionUtils.SetOrigin(SubscriptionUtils.OriginType.GoPremium);
	        ScenarioManager.Instance.HandleOnClickShopCartButton();
			AdjustPlugin.Instance.LogEvent(AdjustEvent.CLICK_SHOPCART_BUTTON);
		}
    }

    private void OnPress(bool isDown)
    {
        WorldManager.DragReleased = !isDown;
    }

	public void LanguageChanged()
	{
		_title.text = LocationProvider.Instance.GetStringOrReturnTheKey(_titleKey);
		_message.text = LocationProvider.Instance.GetStringOrReturnTheKey(_messageKey);
		Resize();
    }
    #endregion

    #region Coroutines

    /// <summary>
    /// Collapses the background to icon width and hides the panel, then fades it in over 1 s and
    /// waits 1.5 s. It then widens the background to the Resize width while sliding the title and
    /// message clip offsets.
    /// </summary>
    public IEnumerator Animate()
    {
		float titleRatio = 0.875f;
		int iconWidth = _icon.width;
        float width = GetWiderTextSize();
        float fontRatio = 100f / _message.fontSize;
        float size = width * fontRatio + _icon.localSize.x + 70;
        // With width 140 and ratio 2, the final message offset x is (560 - 6000) × 0.5 = -2720 and
        // the start is -2720 - 280 - 40 = -3040. The title offsets are these values × 0.875.
        Vector2 clippingFinalSize = new Vector2((2 * width * fontRatio - 6000) * 0.5f, -50);
        Vector2 clippingStartSize = new Vector2(clippingFinalSize.x - width * fontRatio - 20 * fontRatio, -50);
        Vector2 clippingFinalSize2 = new Vector2(clippingFinalSize.x * titleRatio, 0);
        Vector2 clippingStartSize2 = new Vector2((clippingFinalSize.x - width * fontRatio - 20 * fontRatio) * titleRatio, 0);

        _titlePanel.clipOffset = clippingStartSize;
        _messagePanel.clipOffset = clippingStartSize;
        _background.width = iconWidth;
        _panel.alpha = 0;

        float time = fadeInTime;
        while (time > 0)
        {
            _panel.alpha = Mathf.Lerp(0, alphaStatic, 1 - (time / fadeInTime));
            time -= Time.deltaTime;
            yield return null;
        }

        yield return new WaitForSeconds(1.5f);

        time = expansionTime;
        while (time > 0)
        {
            _background.width = (int)Mathf.Lerp(iconWidth, size, 1 - (time / expansionTime));
            _titlePanel.clipOffset = Vector2.Lerp(clippingStartSize2, clippingFinalSize2, 1 - (time / expansionTime));
            _messagePanel.clipOffset = Vector2.Lerp(clippingStartSize, clippingFinalSize, 1 - (time / expansionTime));
            // Time runs down by deltaTime / fontRatio, so the expansion lasts expansionTime ×
            // fontRatio, for example 0.4 s when the ratio is 2.
            time -= Time.deltaTime / fontRatio;
            yield return null;
        }
        _background.width = (int)size;
        _titlePanel.clipOffset = Vector2.zero;
        _messagePanel.clipOffset = new Vector2(0, -50);
        // Reached only if the coroutine runs to its end. Deactivating the object stops it and
        // leaves _needToAnimate true, so the next Enable animates again.
        _needToAnimate = false;
        yield return null;
    }
    #endregion
}
