/*
 * Controls one wagon on the rotating world circle. A press that did not turn into a drag marks
 * this wagon as last clicked and stores the angle that brings it to 90 degrees. Update then
 * rotates the world in steps until that angle is used up. After that it lights the glow, plays the
 * enter sound and fires OnClickAction. For video, playground, group and lullaby wagons it zooms
 * the camera in and launches the URL scheme if the action can run. Because the last-clicked id is
 * static, a matching wagon created later rotates the world straight back to itself and zooms out.
 */
using System;
using UnityEngine;
using Syvelix.BravaVo;

public class WagonController : MonoBehaviour, ISceneLifeCycleListener
{
	public const SceneData.SceneCategory VideoWagonAction = SceneData.SceneCategory.VideoWagon;
	public const SceneData.SceneCategory VideoChestAction = SceneData.SceneCategory.VideoChest;
	public const SceneData.SceneCategory VideoGroupWagonAction = SceneData.SceneCategory.VideoGroupWagon;
	public const SceneData.SceneCategory PlaygroundAction = SceneData.SceneCategory.Playground;
	public const SceneData.SceneCategory LullabyAction = SceneData.SceneCategory.Lullaby;
	private const string ClickedObjectAudioKey = "WagonClickedKey";
	private const string EnterVideoWagonAudioKey = "EnterWagon";
	private const float VideoDefaultAngle = 0f;
	private const float VideoRotationMaxAngle = 1.5f;
	private const float VideoRotationSpeed = 0.5f;
	private const float ShakeSpeed = 6f;
	private const float ShakeAngle = -0.03f;
	/// <summary>
	/// A press counts as a drag once the wagon's angle moves more than 2 degrees from where the
	/// press began.
	/// </summary>
	private const float MinMoviment2IgnoreTouchInDegrees = 2f;
	private bool _clicked;

	private float _initialTouchAngle;
	private CircleController _circleController;
	private float _rotateFixedAngle;
	private float _rotateAngle;
	/// <summary>
	/// Static, so all wagons share it. It is cleared when the wagon holding this id is destroyed,
	/// or by ResetLastClickedWagon.
	/// </summary>
	private static string _lastClickedWagon;

	protected string _wagonId;
	protected int _wagonPosition;
	public GameObject _glowObject;
	public GameObject _shakeObject;
	private bool _recovering;
	private bool _selected;
	private bool _rotateWhileTouching = true;

	public System.Action OnClickAction { get; set; }

	public string WagonId {
		get {
			return _wagonId;
		}
		set {
			_wagonId = value;
		}
	}

	public int WagonPosition {
		get {
			return _wagonPosition;
		}
		set {
			_wagonPosition = value;
		}
	}

	public string UrlScheme { get; set; }
	public SceneData.SceneCategory SceneCategory { get; set; }

	protected void Start ()
	{
		_circleController = GetComponent<CircleController>();

		// Rotates the world at once by the full offset to 90 degrees; Update zooms out on the next
		// frame.
		if (_lastClickedWagon != null && _wagonId != null && _wagonId.Equals (_lastClickedWagon))
		{
			WorldManager.RotateWorld(90.0f - GetComponent<CircleController>().AngleInDegrees);
			_recovering = true;
		}
	}
	
	private void OnDestroy()
	{
		if (_lastClickedWagon != null && _wagonId != null && _wagonId.Equals (_lastClickedWagon))
			ResetLastClickedWagon();
	}

	protected void OnClick ()
	{
		// _rotateWhileTouching is false only after a press with no significant movement, so drags
		// are not taken as clicks. Input is disabled during the move, except for wagons whose id
		// contains PartyClassic or StoriesClassic.
		if(!_rotateWhileTouching)
		{
			if(!_wagonId.Contains("PartyClassic") && !_wagonId.Contains("StoriesClassic"))
			{
				UICamera.InputEnabled = false;
			}
			_clicked = true;
			_lastClickedWagon = _wagonId;
			_rotateAngle = 90.0f - GetComponent<CircleController>().AngleInDegrees;
		}	
	}

	protected void Update ()
	{
		if (_recovering) {
			WorldCameraController.Instance.PlayCameraZoomOut (null);
			_recovering = false;
		}

		// Every wagon records its current angle on each mouse press, whichever wagon was hit.
		if (Input.GetMouseButtonDown(0))
		{
			_rotateWhileTouching = false;
			_initialTouchAngle = _circleController.AngleInDegrees;
		}
		if (!_rotateWhileTouching && Mathf.Abs(_circleController.AngleInDegrees - _initialTouchAngle) > MinMoviment2IgnoreTouchInDegrees)
		{
			_rotateWhileTouching = true;
		}
		
		if (_shakeObject != null)
		{
			AnimationUtils.Shake (_shakeObject, ShakeAngle, ShakeSpeed);
		}
		
		UpdateWagonPositionIfNeeded ();
		
		// The last step is clamped to the remainder, so _rotateAngle reaches exactly 0. This block
		// then runs once, because _clicked is cleared.
		if (_clicked && _rotateAngle == 0f)
		{	
			_clicked = false;
			_selected = true;
			if (_glowObject != null)
			{
				_glowObject.gameObject.SetActive(true);
			}

			AudioManager.Instance.Play(EnterVideoWagonAudioKey, false);
			OnClickAction.Fire();
			
			switch (SceneCategory)
			{
			case SceneData.SceneCategory.VideoWagon:
			case SceneData.SceneCategory.Playground:
			case SceneData.SceneCategory.VideoGroupWagon:
			case SceneData.SceneCategory.Lullaby:
				UrlSchemeAction action = UrlSchemeAction.BuildAction (UrlScheme, false);
				// If the action cannot run, input is turned back on here because no zoom follows.
				if (action.CanExecute())
					StartCoroutine(WorldCameraController.Instance.PlayCameraZoomIn(LaunchUrlScheme));
				else
					UICamera.InputEnabled = true;
				
				break;
			}
		}
	}

	public void Activated (bool reuse, string lastSceneName)
	{
		var startScene = SkinManager.Instance.GetSceneName(SceneManager.Instance.StartupScene);
		var skinChangeScene = SkinManager.Instance.GetSceneName(SceneData.SceneCategory.SkinChange);

		if (UrlSchemeManager.Instance != null && UrlSchemeManager.Instance.UrlSchemeFlow) {
			UrlSchemeManager.Instance.UrlSchemeFlow = false;
			WorldCameraController.Instance.PlayCameraZoomOut (null);

		} else if (_selected && lastSceneName != null
		    && !startScene.Equals(lastSceneName)
		    && !lastSceneName.Equals(skinChangeScene)) {
			_selected = false;

			if (_glowObject != null)
			{
				_glowObject.SetActive (false);
			}

			gameObject.SetActive (true);
			WorldCameraController.Instance.PlayCameraZoomOut (null);
		}
	}

	public void Desactived ()
	{

	}

	public void Destroyed ()
	{

	}

	private void UpdateWagonPositionIfNeeded()
	{
		if (_rotateAngle != 0f)
		{
			// The step is |angle| * 0.5 * Time.time, capped at 1.5 degrees and at the remaining
			// angle. E.g. with 10 degrees left and Time.time 20 the step would be 100, is capped
			// to 1.5, and leaves 8.5.
			float rotateSpeed = Mathf.Abs(_rotateAngle) * VideoRotationSpeed;
			float rotation = rotateSpeed * Time.time;
			
			if (rotation > VideoRotationMaxAngle)
			{
				rotation = VideoRotationMaxAngle;
			}
				
			if (rotation > Mathf.Abs(_rotateAngle))
			{
				rotation = Mathf.Abs(_rotateAngle);
			}
			rotation *= Mathf.Sign(_rotateAngle);
			
			_rotateAngle -= rotation;
				
			
			WorldManager.RotateWorld(rotation);
		} 
		else
		{
			_rotateAngle = 0f;  
		}
	}

	public static void ResetLastClickedWagon()
	{
		_lastClickedWagon = null;
	}

	private void LaunchUrlScheme() {
		UrlSchemeManager.Instance.GetUrlSchemeCallback(UrlScheme);
	}
}
