/*
 * A slide-out parent menu panel mirrors itself onto the left-hand anchor in Awake, starts hidden,
 * and moves along X between a retracted and an expanded position. A small state machine drives it:
 * Update animates only while retracting or expanding and snaps to the target at the end. A press
 * switches to dragging so only OnDrag moves the panel, and releasing picks retract or expand by
 * comparing X with thresholdX.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ParentMenu : FeatureBase
{
	private enum State
	{
		idle,
        dragging,
		retracting,
		expanding
	}
	
	/// <summary>
	/// Tolerance used when testing whether the animated X has reached its target.
	/// </summary>
	private const float epsilon = 0.05f;

	public float expandedPositionX;
	public float retractedPositionX;
	public float thresholdX;
	public float speed;
	public float dragScale = 0.02f;
	public float secondsBeforeShow = 7.0f;
	public float secondsBeforeHide = 3.0f;
	public float initialOffset = 6.5f;
	public OfflineModeSlide offlineModeMessage;
	
	private ParentMenu.State _state;
    private static ParentMenu _instance;

    //Properties
    public static ParentMenu Instance
    {
    	get
    	{
    		return _instance;
    	}
    }
    
	// Use this for initialization
	void Awake()
    {
        // InvertUI negates serialized X settings in place, so it must run exactly once per
        // instance; a second call would flip them back.
        InvertUI();
        _instance = this;
        Disable();
	}
    
    private void InvertUI()
    {
        // Every X value and the speed are negated together so the comparisons in Update and
        // ClampPosition match the mirrored position and scale set below.
        initialOffset = -initialOffset;
        expandedPositionX = -expandedPositionX;
        retractedPositionX  = -retractedPositionX;
        thresholdX = -thresholdX;
        speed = -speed;
        
        Vector3 pos = transform.localPosition;
		pos.x = -pos.x;
		transform.localPosition = pos;
		
		Vector3 scale = transform.localScale;
        scale.x = -scale.x;
        transform.localScale = scale;

        UIAnchor anchor = transform.parent.GetComponent<UIAnchor>();
        anchor.side = UIAnchor.Side.TopLeft;
        
        UISprite[] sprites = GetComponentsInChildren<UISprite>();
        if (sprites != null)
        {
            foreach (UISprite sprite in sprites)
            {
                // The negative X scale mirrors every child; flipping these sprites mirrors them
                // back, leaving only sprites named parent_slide mirrored.
                if (!sprite.gameObject.name.Contains("parent_slide"))
                {
                    sprite.flip = UIBasicSprite.Flip.Horizontally;
                }
            }
        }
    }
	
	void Start()
	{
		transform.localPosition = new Vector3( initialOffset ,transform.localPosition.y , transform.localPosition.z);
	}	
	
    public void Expand()
    {
        StartCoroutine(ExpandCoroutine());
    }
    
	IEnumerator ExpandCoroutine()
    {
        // Opens the panel, then after secondsBeforeHide switches to retracting, whatever the state
        // is by then.
        _state = State.expanding;
        yield return new WaitForSeconds(secondsBeforeHide);
		_state = State.retracting;
	}
		
	// Update is called once per frame
	void Update()
    {
		// Idle and dragging fall through, so the panel stays where it is.
		switch (_state)
        {
	    	case State.retracting:
				// Keeps stepping by speed per second until X is at least epsilon below
				// retractedPositionX; e.g. with retractedPositionX -10 it moves until X ≤ -10.05,
				// then snaps to -10.
				if (retractedPositionX < transform.localPosition.x + epsilon)
                {
                    transform.Translate(speed * Time.deltaTime, 0, 0);
	            }
                else
                {
					//Force close on position
					transform.localPosition = new Vector3(retractedPositionX, 
															transform.localPosition.y, 
															transform.localPosition.z);
			    	_state = State.idle;
	            }
				break;
			case State.expanding:
				// Steps by -speed until X is within epsilon of expandedPositionX; e.g. with
				// expandedPositionX 0 it stops once X ≥ -0.05 and snaps to 0.
				if (expandedPositionX > transform.localPosition.x + epsilon)
                {
                    transform.Translate(-speed * Time.deltaTime, 0, 0);
				}
                else
                {
					//Force open on position
					transform.localPosition = new Vector3(expandedPositionX, 
															transform.localPosition.y, 
															transform.localPosition.z);
					_state = State.idle;
	            }
				break;
		}
	}

	/// <summary>
	/// Keeps X between retractedPositionX and expandedPositionX, which relies on retracted being
	/// the smaller value after inversion.
	/// </summary>
	private void ClampPosition()
	{
		if (transform.localPosition.x > expandedPositionX)
		{
			transform.localPosition = new Vector3(expandedPositionX, 
													transform.localPosition.y, 
													transform.localPosition.z);
		}
		else if (transform.localPosition.x < retractedPositionX)
		{
			transform.localPosition = new Vector3(retractedPositionX, 
													transform.localPosition.y, 
													transform.localPosition.z);
		}
	}
	
	private void OnDrag(Vector2 delta)
	{
		// Drag delta is scaled by dragScale, e.g. 50 × 0.02 = 1 unit of local X, then clamped so
		// the panel cannot be pulled past either end.
		transform.Translate(delta.x * dragScale, 0, 0);
		ClampPosition();
	}
	
	private void OnPress(bool isDown)
	{
        WorldManager.DragReleased = !isDown;

        // The offline-mode message is dismissed on the first press or release, and the reference
        // is cleared so this happens only once.
        if (offlineModeMessage != null)
        {
            offlineModeMessage.Destroy();
            offlineModeMessage = null;
        }

		if (isDown) 
		{
            _state = State.dragging;
        }
	 	else
		{
            LogFeatureHit(name, ContextState.World);

			// On release, a panel at or below thresholdX retracts and anything above it expands.
			if (transform.localPosition.x <= thresholdX)
			{
				_state = State.retracting;
			}
			else
			{
				_state = State.expanding;
			}	
		}
	}
    
	public void Disable()
    {
        _state = State.idle;
        // Hides the whole parent anchor object, not just this panel.
        transform.parent.gameObject.ForceSetActive(false);
	}
	
	public void Enable()
    {
		// Resets X to the initial offset so the panel animates from there toward the retracted
		// position once it is visible.
		transform.localPosition = new Vector3( initialOffset ,transform.localPosition.y , transform.localPosition.z);
        _state = State.retracting;
        transform.parent.gameObject.ForceSetActive(true);
	}
};
