/*
 * A button mirrored to the top-right anchor and hidden on wake that, when clicked, logs the hit
 * and passes a fixed URL-scheme string to UrlSchemeManager. Enable and Disable show or hide it
 * together with its anchor.
 */
using UnityEngine;

public class TalviRixButton : FeatureBase
{
	public UIAnchor _anchor;
	private static TalviRixButton _instance;
	
	public static TalviRixButton Instance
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
        // Copies the press state into WorldManager.DragReleased: false while held, true on
        // release.
        WorldManager.DragReleased = !isDown;
    }

    private void OnClick()
    {
        LogFeatureHit(name, ContextState.World);

        UrlSchemeManager.Instance.GetUrlSchemeCallback("bravavo://open_popup/pk_world");
	}
	
	public void Disable()
    {
		_anchor.gameObject.SetActive(false);
        gameObject.SetActive(false);
	}
	
	public void Enable()
    {
		_anchor.gameObject.SetActive(true);
        gameObject.SetActive(true);
	}
	
	public void Refresh(){
	}
	
	void OnDestroy() {
		// Clears the singleton so Instance does not return a destroyed object.
		_instance = null;
	}
};
