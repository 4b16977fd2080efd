/*
 * A button that plays a random video is mirrored to the top-right anchor on wake and kept hidden
 * until enabled. Enable shows the anchor, then a coroutine waits for the video group to load. If
 * videos are available it shows the button and moves the shop cart button right; otherwise it
 * hides both and moves the cart left.
 */
using UnityEngine;
using System.Collections;

public class RandomTvButton : FeatureBase
{
	public UIAnchor _anchor;
	private static RandomTvButton _instance;
	
	public static RandomTvButton Instance
    {
		get
        {
			return _instance;
		}
	}
    
	void Awake()
    {
        InvertUI();
		_instance = this;
        Disable();
    }
    
    private void InvertUI()
    {
        Vector3 pos = transform.localPosition;
		pos.x = -pos.x;
		transform.localPosition = pos;
		
        UIAnchor anchor = transform.parent.GetComponent<UIAnchor>();
        anchor.side = UIAnchor.Side.TopRight;
    }
    
	private void OnPress(bool isDown)
    {
        WorldManager.DragReleased = !isDown;
    }

    private void OnClick()
    {
        LogFeatureHit(name, ContextState.World);
        
        AnalyticsManager.Instance.CurrentCharacter = "TV";
        AnalyticsManager.Instance.WatchedCharacter();
        
        VideoManager.Instance.PlayRandom();
    }
	
	public void Disable()
    {
		_anchor.gameObject.SetActive(false);
        gameObject.SetActive(false);
	}
	
	public void Enable()
    {
		_anchor.gameObject.SetActive(true);
        gameObject.SetActive(false);
        // Started on the anchor because this object was just deactivated, and an inactive object
        // cannot run coroutines.
        _anchor.StartCoroutine(CheckVideosAvailability());
	}
    
    public IEnumerator CheckVideosAvailability()
    {
        yield return _anchor.StartCoroutine(MainContentController.Instance.WaitForVideoGroupLoad());
        if (VideoManager.Instance != null && VideoManager.Instance.HasAvailableVideos())
        {
            _anchor.gameObject.SetActive(true);
            gameObject.SetActive(true);
            ShopCartButton.Instance.MoveButtonRight();
        }
        else
        {
            Disable();
            ShopCartButton.Instance.MoveButtonLeft();
        }
    }
	
	public void Refresh(){
		Enable ();
	}
	
	void OnDestroy() {
		// Clears the singleton so Instance does not return a destroyed object.
		_instance = null;
	}
};
