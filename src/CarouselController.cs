/*
 * Spins a six-sector wheel around its z axis with touch and reports which mode it settles on.
 * Update runs UpdateTouch, which moves _currentState between None, Dragging and DraggingCarousel
 * through Click, Drag and Release, and then runs PlaySound. A press near the wheel's centre
 * rotates it with horizontal finger movement. On release the wheel snaps to the nearest 60-degree
 * sector in the RotateCarousel coroutine, which reports the mode through ChangeMode and
 * PerformModeChange. SetMode starts the same snap from code, and CountDownOnGoing blocks new
 * presses while it is true.
 */
#region imports
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
#endregion

public class CarouselController : MonoBehaviour
{
	
	#region enums
	/// <summary>
	/// Dragging means the press landed away from the wheel's centre, so nothing rotates.
	/// DraggingCarousel means the wheel follows the finger. MagicPianoButton also reads this state
	/// to decide when to release.
	/// </summary>
	public enum DragState
	{	
		Dragging,
		DraggingCarousel,
		None
	}
	#endregion

	#region editor defined fields
	
	public Camera _camera;
	public AnimationCurve _carouselAnimationSpeedCurve;
	public GameObject[] _carouselButtons;

	/// <summary>
	/// Invoked by ChangeMode with the mode the wheel is snapping to; MagicPianoGameController
	/// subscribes to it.
	/// </summary>
	public Action<MagicPianoGameController.MagicPianoMode> PerformModeChange;
	#endregion
	
	#region fields
	
	public DragState _currentState = DragState.None;

	private bool _carouselRotationInitialized = false;
	private float _lastXMousePosition;
	/// <summary>
	/// Sector angle (0, 60, ... 300) that PlaySound computed this frame; _lastDegree holds the
	/// previous one, so the select sound plays once per sector crossed.
	/// </summary>
	private int _degree;
	private int _lastDegree;
	private Vector3 _clickPosition;
	private bool _countDownOnGoing = false;
	/// <summary>
	/// Centre angle of each mode, filled in Awake and read by FixCarouselPosition and SetMode.
	/// </summary>
	private Dictionary<MagicPianoGameController.MagicPianoMode, float> _modeToCenterDict;
	private MagicPianoGameController.MagicPianoMode _magicPianoMode = MagicPianoGameController.MagicPianoMode.PIANO;

	/// <summary>
	/// Scales the snap speed in RotateCarousel; a larger value finishes the snap sooner.
	/// </summary>
	[SerializeField]
	private float SPEED_FACTOR = 1.5f;

	#endregion

	#region properties

	public DragState CurrentState
	{
		get { return this._currentState; }
	}

	public bool CountDownOnGoing
	{
		set { this._countDownOnGoing = value; }
		get { return this._countDownOnGoing; }
	}

	#endregion
	
	#region Lifecycle
	void Awake() 
	{
		//adding the collider to the carousel buttons
		for (int i = 0; i < this._carouselButtons.Length; i++) 
		{
			// Each button gets a generated triangular-prism mesh, used both for display and as its
			// collider.
			this._carouselButtons [i].AddComponent (typeof(MeshCollider));
			this._carouselButtons [i].AddComponent (typeof(MeshFilter));

			var scale = 1.25f;
			// Triangle corners at unit radius, stretched 1.25 times in y and then scaled by 288.
			// For example, v0 = (0, 1.25, 0) * 288 = (0, 360, 0). v3 to v5 repeat the triangle at
			// z = 288.
			var v0 = new Vector3(0,    1 * scale, 0)     * 0.288f * 1000.0f;
			var v1 = new Vector3(0.866f,  -0.5f * scale, 0) * 0.288f * 1000.0f;
			var v2 = new Vector3(-0.866f, -0.5f * scale, 0)   * 0.288f * 1000.0f;
			var v3 = new Vector3(0,    1 * scale, 1)     * 0.288f * 1000.0f;
			var v4 = new Vector3(0.866f,  -0.5f * scale, 1) * 0.288f * 1000.0f;
			var v5 = new Vector3(-0.866f, -0.5f * scale, 1)   * 0.288f * 1000.0f;
			
			var mesh = new Mesh();
			mesh.name = "Collider";
			mesh.vertices = new Vector3[] 
			{
				v0 , v1 , v2, v3, v4, v5
			};
			// Eight triangles: the front cap (0,1,2), the back cap (5,4,3), and two triangles for
			// each of the three side faces.
			mesh.triangles = new int[] 
			{
				0,1,2, 
				3,1,0, 
				4,1,3, 0,2,3, 2,5,3, 
				4,2,1, 4,5,2, 5,4,3
			};
			
			this._carouselButtons [i].GetComponent<MeshFilter> ().mesh = mesh;
			this._carouselButtons [i].GetComponent<MeshCollider> ().sharedMesh = mesh;

		}

		// Must run before any SetMode or snap, because both index this dictionary.
		this.CreateModeToCenterDict ();
	}

	private void CreateModeToCenterDict ()
	{
		this._modeToCenterDict = new Dictionary<MagicPianoGameController.MagicPianoMode, float> ();
		this._modeToCenterDict [MagicPianoGameController.MagicPianoMode.PIANO] = 0f;
		// Integer arithmetic gives 60, stored as 60f; the modes sit 60 degrees apart: PIANO 0,
		// ANIMALS 60, NUMBERS 120, COLORS 180, LEAVES 240, STARS 300.
		this._modeToCenterDict [MagicPianoGameController.MagicPianoMode.ANIMALS] = 360 / 6;
		this._modeToCenterDict [MagicPianoGameController.MagicPianoMode.NUMBERS] = 360 / 3;
		this._modeToCenterDict [MagicPianoGameController.MagicPianoMode.COLORS] = 360 / 2;
		this._modeToCenterDict [MagicPianoGameController.MagicPianoMode.LEAVES] = 360 * 4 / 6;
		this._modeToCenterDict [MagicPianoGameController.MagicPianoMode.STARS] = 360 * 5 / 6;
	}
	
	void Update()
	{
		this.UpdateTouch();

		// Runs after the touch handling, so a rotation made by Drag this frame is heard in the
		// same frame.
		this.PlaySound();
	}

	private void UpdateEditor()
	{
		switch(this._currentState)
		{
		case DragState.None:
			
			if(Input.GetButtonDown("Fire1") )
			{
				Click();
			}
			break;
			
		case DragState.Dragging:
			if(Input.GetButtonUp("Fire1"))
			{
				Release();
			}		
			break;
		case DragState.DraggingCarousel:
			if(Input.GetButtonUp("Fire1"))
			{
				Release();
			}		
			else
			{
				Drag ();
			}
			break;
		}
	}
	
	private void UpdateTouch()
	{
		// Only the first touch drives the wheel; Click and Drag read Input.mousePosition rather
		// than this touch's position.
		if (Input.touchCount > 0) 
		{
			var screenPosition = Input.GetTouch(0);	

			if(screenPosition.phase == TouchPhase.Began)
			{
				this.Click();
			}
			else if((screenPosition.phase == TouchPhase.Moved || screenPosition.phase == TouchPhase.Stationary) && _currentState == DragState.DraggingCarousel)
			{
				// A press that began away from the centre (Dragging) never rotates; it just waits
				// for the touch to end.
				this.Drag();
			}
			else if((_currentState != DragState.None) && screenPosition.phase == TouchPhase.Ended)
			{
				this.Release();
			}
		}
		else if (_currentState != DragState.None) 
		{
			this.Release();
		}
	}
	#endregion
	
	#region logic
	
	private void Click()
	{
		if (!this._countDownOnGoing)
		{
			// Seeds the sound tracker with the angle at press time.
			this._lastDegree = Mathf.RoundToInt(this.transform.eulerAngles.z);

			Vector3 clickPos = this._camera.ScreenToWorldPoint(Input.mousePosition);
			clickPos.z = 0;
			Vector3 carouselPos = this.transform.position;
			carouselPos.z = 0;
			Vector3 offset = clickPos - carouselPos;

			// The distance is measured in the xy plane in world units, so only presses within 0.8
			// of the wheel's pivot start rotation.
			if(offset.magnitude < 0.8f)
			{
				// Halts a running RotateCarousel so the snap animation doesn't fight the finger.
				this.StopAllCoroutines();
				this._clickPosition = this._camera.ScreenToWorldPoint(Input.mousePosition);
				this._currentState = DragState.DraggingCarousel;
			}
			else
				this._currentState = DragState.Dragging;
		}
	}	

	/// <summary>
	/// The first call after a press only records x. Later calls add 75 degrees per world unit of
	/// horizontal movement: moving right by 0.1 adds 7.5 degrees, and moving left subtracts.
	/// </summary>
	private void Drag()
	{
		//the object of the click needs to be the carousel even is the position of the mouse is not in the colider of the carousel
		Vector3 mousePos = this._camera.ScreenToWorldPoint( Input.mousePosition);

		if (!this._carouselRotationInitialized) 
		{
			this._lastXMousePosition = mousePos.x;
			this._carouselRotationInitialized = true;
		} 
		else 
		{
			if(this._lastXMousePosition > mousePos.x)
			{
				this.transform.eulerAngles = new Vector3 (this.transform.eulerAngles.x, this.transform.eulerAngles.y, this.transform.eulerAngles.z - (this._lastXMousePosition - mousePos.x)*75);
			}
			else if(this._lastXMousePosition < mousePos.x)
			{
				this.transform.eulerAngles = new Vector3 (this.transform.eulerAngles.x, this.transform.eulerAngles.y, this.transform.eulerAngles.z + (mousePos.x - this._lastXMousePosition)*75);
			}

			this._lastXMousePosition = mousePos.x;
		}
	}

	private void PlaySound()
	{
		this._degree = Mathf.RoundToInt (this.transform.eulerAngles.z);
		
		// Maps the rounded angle to its sector centre: 95 becomes 120, and 340 becomes 0.
		if (this._degree >= 0 && this._degree < 30 || this._degree >= 330 && this._degree <= 360) 
		{
			this._degree = 0;
		} 
		else if (this._degree >= 30 && this._degree < 90) 
		{
			this._degree = 60;
		} 
		else if (this._degree >= 90 && this._degree < 150) 
		{
			this._degree = 120;
		} 
		else if (this._degree >= 150 && this._degree < 210) 
		{
			this._degree = 180;
		} 
		else if (this._degree >= 210 && this._degree < 270) 
		{
			this._degree = 240;
		} 
		else if (this._degree >= 270 && this._degree < 360) 
		{
			this._degree = 300;
		}
		
		if (this._lastDegree != this._degree) 
		{
			this._lastDegree = this._degree;

			if(AudioManager.Instance != null)
			{
				AudioManager.Instance.PlayWithDynamicAudioSource("CarouselSelect");
			}
		}
	}

	private void Release()
	{	
		if(this._currentState == DragState.DraggingCarousel)
		{
			// Makes the next drag reseed its x position instead of jumping from a stale one.
			this._carouselRotationInitialized = false;

			Vector3 releasePos = this._camera.ScreenToWorldPoint(Input.mousePosition);
			var offset = this._clickPosition - releasePos;

			// A press that moved less than 0.05 world units is treated as a tap: the wheel is
			// neither snapped nor given a new mode.
			if(offset.magnitude >= 0.05f)
			{
				this.FixCarouselPosition();
			}
		}

		this._currentState = DragState.None;
	}

	private void FixCarouselPosition()
	{
		var z = this.transform.eulerAngles.z;

		// Each mode owns the 60 degrees around its centre, upper bound included. For example, z =
		// 100 gives NUMBERS, the snap target is 120, and z = 30 exactly still gives PIANO.
		if(z > 30 && z <= 90)
		{
			this._magicPianoMode = MagicPianoGameController.MagicPianoMode.ANIMALS;
		}
		else if(z > 90 && z <= 150)
		{
			this._magicPianoMode = MagicPianoGameController.MagicPianoMode.NUMBERS;
		}
		else if(z > 150 && z <= 210)
		{
			this._magicPianoMode = MagicPianoGameController.MagicPianoMode.COLORS;
		}
		else if(z > 210 && z <= 270)
		{
			this._magicPianoMode = MagicPianoGameController.MagicPianoMode.LEAVES;
		}
		else if(z > 270 && z <= 330)
		{
			this._magicPianoMode = MagicPianoGameController.MagicPianoMode.STARS;
		}
		else
		{
			this._magicPianoMode = MagicPianoGameController.MagicPianoMode.PIANO;
		}

		var mode = this._modeToCenterDict[this._magicPianoMode];

		this.StartCoroutine(RotateCarousel(mode));
	}

	private IEnumerator RotateCarousel(float endAngle)
	{
		// Waits one frame before reading the starting angle.
		yield return null;

		var rotation = this.transform.eulerAngles;
		var startAngle = rotation.z;

		// If the wheel already sits exactly on the target, no mode change is reported and nothing
		// animates.
		if (startAngle != endAngle) 
		{
			this.ChangeMode (this._magicPianoMode);

			var currentTime = 0f;
			rotation = new Vector3 (this.transform.eulerAngles.x, this.transform.eulerAngles.y, this.transform.eulerAngles.z);

			var curveEvaluation = 0f;
			var unitDegree = 360f / this._carouselButtons.Length;
			// The duration grows with the distance. With 6 buttons and factor 1.5, the snap covers
			// 90 degrees per second: 30 degrees gives speed 3 and takes about a third of a second.
			var speed = unitDegree * SPEED_FACTOR / Mathf.Abs (Mathf.DeltaAngle(startAngle, endAngle));

			while (currentTime < 1) 
			{
				currentTime += Time.deltaTime * speed;
				curveEvaluation = this._carouselAnimationSpeedCurve.Evaluate(currentTime);
				// The curve value may pass 1, which overshoots past endAngle instead of clamping.
				rotation.z = LerpAngleNoClamp(startAngle, endAngle, curveEvaluation);
				this.transform.eulerAngles = rotation;

				yield return null;
			}
		}
	}

	public void ChangeMode(MagicPianoGameController.MagicPianoMode magicPianoMode)
	{
		if (this.PerformModeChange != null)
		{
			this.PerformModeChange.Invoke (magicPianoMode);
		}
	}

	/// <summary>
	/// Stores the mode before the coroutine starts, so the ChangeMode call inside it reports this
	/// mode.
	/// </summary>
	public void SetMode(MagicPianoGameController.MagicPianoMode mode)
	{
		var endAngle = this._modeToCenterDict [mode];
		this._magicPianoMode = mode;

		this.StartCoroutine(RotateCarousel(endAngle));
	}

	//the standart LerpAngle of Unity clamps every angle for values above 360 degrees, this function doesn't do that
	private float LerpAngleNoClamp(float startAngle, float endAngle, float t)
	{
		var result = 0f;
		// Mathf.LerpAngle clamps t to 0..1, so an overshoot is added on top of endAngle by hand.
		// For example, start 0, end 60 and t 1.1 give 60 + 6 = 66.
		if(t > 1)
		{
			result = endAngle + Mathf.LerpAngle (0, Mathf.DeltaAngle (startAngle, endAngle), t - 1);
		}
		else
		{
			result = Mathf.LerpAngle(startAngle, endAngle, t );
		}

		return result;
	} 

	#endregion

}
