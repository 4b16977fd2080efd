/*
 * A button that opens the skin change scene: a click logs the hit, marks the button clicked and
 * plays the wagon sound before loading the scene. It registers itself as the singleton and hides
 * itself in Awake.
 */
using UnityEngine;

public class SwitchSkinButton : FeatureBase
{
	private static SwitchSkinButton _instance;
	public UIAnchor _skinAnchor;
	public Vector3 _initialPosition;
	public Vector3 _finalPosition;
	private bool _clicked;
	
	private const string ClickButtonAudioKey = "EnterWagon";
	
	public static SwitchSkinButton Instance
    {
		get
        {
			return _instance;
		}
	}

	public Vector3 InitialPosition
    {
		get
        {
			return _initialPosition;
		}
	}

	public Vector3 FinalPosition
    {
		get
        {
			return _finalPosition;
		}
	}

	/// <summary>
	/// Stays true after the first click, because nothing in this class resets it.
	/// </summary>
	public bool Clicked
    {
		get
        {
			return _clicked;
		}
	}

	void Awake()
    {
        _instance = this;
		_clicked = false;
		Disable();
    }
    
    /// <summary>
    /// Mirrors both stored positions around X = 0 and anchors the parent to the top-right.
    /// </summary>
    private void InvertUI()
    {
		_initialPosition.x = -_initialPosition.x;
		_finalPosition.x = -_finalPosition.x;
        
        UIAnchor anchor = transform.parent.GetComponent<UIAnchor>();
        anchor.side = UIAnchor.Side.TopRight;
    }
    
	private void MoveButtonRight(){
		transform.localPosition = _finalPosition;
	}
	
	private void MoveButtonLeft(){
		transform.localPosition = _initialPosition;
	}

	public void Disable()
    {
		this.gameObject.SetActive(false);
	}
	
	public void Enable()
    {
		
	}

	public void Refresh(){
		Enable();
	}

	private void OnClick () {
		LogFeatureHit(name, ContextState.World);
		_clicked = true;

		// Call change skin scene
		AudioManager.Instance.Play (ClickButtonAudioKey);
		SceneManager.Instance.LoadScene(SceneData.SceneCategory.SkinChange, true);
	}
};
