/*
 * Forwards a layer's finished animation to the IntroAnimationController assigned when that layer's
 * intro clip was played.
 */
using UnityEngine;

public class LayerAnimationController : MonoBehaviour 
{
	public IntroAnimationController _introController;

	public IntroAnimationController IntroController{
		set{
			_introController = value;
		}
		get{
			return _introController;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	/// <summary>
	/// _introController must already have been set by PlayClip, or this call fails.
	/// </summary>
	private void AnimationFinished()
	{
		_introController.RegisterAnimationFinished();
	}
}
