#region imports

using UnityEngine;
using System.Collections;
using System;

#endregion;

/// <summary>
/// Carousel entry that turns the carousel to its mode when tapped, with a small swing first when it
/// sits next to the current centre.
/// </summary>
public class CarouselButton : MonoBehaviour
{
	#region editor defined fields
	
	public Camera _camera;
	public CarouselController _carouselController;
	
	public int _leftButtonDegree;
	public int _buttonDegree;
	public int _rightButtonDegree;

	public MagicPianoGameController.MagicPianoMode _mode;
	
	#endregion
	
	#region private fields

	private Vector3 _clickPosition;
	
	#endregion

	#region Callbacks

	private void OnClick()
	{
		// Taps are ignored while a countdown runs.
		if (!this._carouselController.CountDownOnGoing)
		{
			this.StartCoroutine (CarouselButtonClickedAnimation ());
		}
	}

	private IEnumerator CarouselButtonClickedAnimation()
	{
		this._carouselController.ChangeMode (this._mode);

		var currentTime = 0f;
		var initZRotation = this._carouselController.transform.eulerAngles.z;
		var rotation = new Vector3 (this._carouselController.transform.eulerAngles.x, this._carouselController.transform.eulerAngles.y, this._carouselController.transform.eulerAngles.z);

		//sometimes the z value in the euler angles changes it to 360 and doesn't allow the two ifs below to receive the correct values
		var zRound = Mathf.RoundToInt (this._carouselController.transform.eulerAngles.z);
		// After RoundToInt a z just under 360 gives 360; it is folded to 0 so the 0-degree checks
		// below match.
		if (zRound == 360) 
		{
			zRound = 0;
		}

		//for the buttons that are at the left side of the button, they are the numers mode, colors mode and leaves mode buttons;
		//this if is needed if the last rotation of the carousel leaves him with the z value at the right value but the x and y not
		//at the value 0
		if (this._leftButtonDegree == zRound || 
		    (this._leftButtonDegree == 0 && ((zRound > 355 && zRound <= 360) || (zRound > 0 && zRound < 5))) || 
		    (this._leftButtonDegree != 0 && zRound < (this._leftButtonDegree+5) && zRound > (this._leftButtonDegree-5))) 
		{
			// Turns the carousel at least 60 degrees down from its start, at 5 degrees per frame
			// scaled by the speed curve, before snapping.
			while((initZRotation - rotation.z) < 60)
			{
				this._carouselController.transform.eulerAngles = rotation;

				currentTime += Time.deltaTime;
				rotation.z -= 5.0f * this._carouselController._carouselAnimationSpeedCurve.Evaluate(currentTime);
				yield return null;
			}
		}//for the buttons that are at the right side of the button, they are the stars mode and the animals mode button;
		else if(this._rightButtonDegree == zRound || 
		        (this._rightButtonDegree == 0 && ((zRound > 355 && zRound <= 360) || (zRound > 0 && zRound < 5))) || 
		        (this._rightButtonDegree != 0 && zRound < (this._rightButtonDegree+5) && zRound > (this._rightButtonDegree-5))) 
		{
			while((rotation.z - initZRotation) < 60)
			{
				this._carouselController.transform.eulerAngles = rotation;

				currentTime += Time.deltaTime;
				rotation.z += 5.0f * this._carouselController._carouselAnimationSpeedCurve.Evaluate(currentTime);
				yield return null;
			}
		}

		// Whatever path is taken, the carousel finishes exactly on this button's angle.
		rotation.z = this._buttonDegree;

		this._carouselController.transform.eulerAngles = rotation;
	}

	#endregion
}

/// <summary>
/// Piano key that lights up and plays its sound while any touch lies inside its collider.
/// </summary>
public class MagicPianoButton : MonoBehaviour
{
	#region editor defined fields

	public Camera _camera;
	public CarouselController _carouselController;

	public string _spriteOn;
	public string _spriteOff;
	public string _soundName;

	#endregion

	#region private fields

	private bool _clicked;
	private Vector3 _mousePosition;

	#endregion

	public Action ButtonClicked;

	#region Callbacks

	private void Update()
	{
		if (Input.touchCount > 0)
		{
			var noTouchOnButton = true;

			foreach (Touch touch in Input.touches)
			{
				this._mousePosition = this._camera.ScreenToWorldPoint(touch.position);
				// The touch point gets the collider's depth so that Bounds.Contains tests only x
				// and y.
				this._mousePosition.z = this.GetComponent<Collider>().bounds.center.z;

				if (this.GetComponent<Collider>().bounds.Contains(this._mousePosition))
				{
					// The sound fires once per press, not on every frame the key is held.
					if (!this._clicked)
					{
						this.Click();
					}

					noTouchOnButton = false;
				}
			}

			if (noTouchOnButton && this._clicked)
			{
				this.Release();
			}
		}
		else if (this._clicked && this._carouselController._currentState == CarouselController.DragState.None ||
		         this._clicked && this._carouselController._currentState == CarouselController.DragState.Dragging)
		{
			this.Release();
		}
	}

	#endregion

	#region logic

	private void Click()
	{
		ButtonClicked.Fire();

		this._clicked = true;
		this.GetComponent<UISprite>().spriteName = this._spriteOn;

		if (AudioManager.Instance != null)
		{
			AudioManager.Instance.PlayWithDynamicAudioSource(this._soundName);
		}
	}

	private void Release()
	{
		this._clicked = false;
		this.GetComponent<UISprite>().spriteName = this._spriteOff;
	}

	#endregion
}
