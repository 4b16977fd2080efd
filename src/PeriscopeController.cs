/*
 * Runs a periscope scene. A click on the first locomotive's skinnable controller waits 1.6 seconds
 * and, if the drag was released, hides the world and HUD, shows the anchor and camera, attaches a
 * random focus object to a slot on the back sea skeleton, and plays entrance, idle and closure on
 * both sea skeletons. The scene ends when both sea tracks finish closure, or when the dismiss
 * panel is clicked. As a day-cycle listener it only stores colors, and these are applied on the
 * next entry.
 */
using UnityEngine;
using System.Collections;
using Syvelix.BravaVo;

public class PeriscopeController : MonoBehaviour, IDayCycleListener
{
	private const string FocusObjectPositionSlot = "object_position";

	public SkeletonAnimation _seaBack;
	public SkeletonAnimation _seaFront;
	public SkeletonAnimation[] _focusObjects;
	public GameObject _anchor;
	public Camera _camera;
	public GameObject _worldObjects;
	public GameObject _worldHud;
	public WorldManager _worldManager;
	public Clickable _dismissPanel;

	private Spine.GameObjectAttachment[] _attachments;
	private int _focusedIndex;
	private int _endedTracks;
	private bool _activateFocusedObject;
	private bool _disabled;

	private Color _dayBackgroundColor = new Color(0.713f, 0.835f, 0.894f);
	private Color _nightBackgroundColor = new Color(0.0f, 0.074f, 0.282f);
	/// <summary>
	/// Stays black until a day or night callback sets it.
	/// </summary>
	private Color _backgroundColor = Color.black;
	private Color _dayObjectsColor = new Color(0.078f, 0.38f, 0.561f);
	private Color _nightObjectsColor = Color.black;
	private Color _objectsColor = Color.black;
	
	private void Awake()
	{
		_camera.backgroundColor = _dayBackgroundColor;
	
		// One attachment per focus object, named by index and built once, so EnterPeriscope can
		// pick one by index.
		_attachments = new Spine.GameObjectAttachment[_focusObjects.Length];
		for (int i=0; i<_focusObjects.Length; i++) {
			_attachments[i] = new Spine.GameObjectAttachment(_focusObjects[i].gameObject, "focus_" + i);
		}
	}
	
	private void Start()
	{
		_anchor.SetActive(false);
		_dismissPanel.AddMethodToCallOnClick(DismissPeriscope);
		
		WorldManager.FirstLocomotiveCircleController.gameObject.GetComponentInChildren<LupiSkinnableController>().ActionOnClick = DelayedStartAnimation;
	}
	
	/// <summary>
	/// After a disable, the anchor is hidden again on re-enable, so a scene interrupted midway does
	/// not reappear.
	/// </summary>
	private void OnEnable()
	{
		if (_disabled)
		{
			_disabled = false;
			_anchor.SetActive(false);
		}

		DayCycleManager.RegisterWorldTimeListener(this);
	}
	private void OnDisable()
	{
		_disabled = true;
		
		DayCycleManager.UnregisterWorldTimeListener(this);
	}

	public void DelayedStartAnimation()
	{
		StartCoroutine(WaitAndStartAnimation());
	}
	
	public IEnumerator WaitAndStartAnimation()
	{
		yield return new WaitForSeconds(1.6f);
		if (WorldManager.DragReleased)
			EnterPeriscope();
	}
	
	public void EnterPeriscope()
	{
		_camera.backgroundColor = _backgroundColor;
		// Random.Range with int arguments excludes the upper bound, so the index is valid whenever
		// there is at least one focus object.
		_focusedIndex = Random.Range(0, _focusObjects.Length);

		_worldObjects.SetActive(false);
		_worldHud.SetActive(false);
		_anchor.SetActive(true);
		_camera.gameObject.SetActive(true);

		// Puts the front sea ahead of and the back sea behind the focus object, whose spacing is
		// set to zero.
		_seaFront.zSpacing = -0.1f;
		_seaBack.zSpacing = 0.1f;

		// Makes Update activate the focused object again on the next frame.
		_activateFocusedObject = true;
		for (int i=0; i<_focusObjects.Length; i++) {
			_focusObjects[i].gameObject.SetActive(false);
		}
		_seaBack.skeleton.FindSlot(FocusObjectPositionSlot).attachment = _attachments[_focusedIndex];
		_focusObjects[_focusedIndex].gameObject.SetActive(true);
		_focusObjects[_focusedIndex].state.SetAnimation(0, "idle", true);
		_focusObjects[_focusedIndex].zSpacing = 0.0f;
		_focusObjects [_focusedIndex].ApplyColor(_objectsColor);

		_seaBack.gameObject.SetActive(true);
		_seaBack.state.SetAnimation (0, "entrance", false);
		_seaBack.state.AddAnimation(0, "idle", false, 0f);
		_seaBack.state.AddAnimation(0, "closure", false, 0f);

		_seaFront.gameObject.SetActive(true);
		_seaFront.state.SetAnimation (0, "entrance", false);
		_seaFront.state.AddAnimation(0, "idle", false, 0f);
		_seaFront.state.AddAnimation(0, "closure", false, 0f);

		// Handlers are removed before being added on every entry, so AnimationEnded runs
		// once per end.
		_seaBack.state.End -= AnimationEnded;
		_seaBack.state.End += AnimationEnded;
		_seaFront.state.End -= AnimationEnded;
		_seaFront.state.End += AnimationEnded;

		_dismissPanel.gameObject.SetActive(true);
		
		AudioManager.Instance.Play("SeaWaves", true);
	}
	
	private void ExitPeriscope()
	{	
		_worldManager.OverrideCanCheckUpdate();
		_anchor.SetActive(false);
		_worldObjects.SetActive(true);
		_worldHud.SetActive(true);
		_dismissPanel.gameObject.SetActive(false);

		_endedTracks = 0;
		
		AudioManager.Instance.StopWithFadeOut("SeaWaves", 0.5f);
	}

	/// <summary>
	/// Counts only ends whose current animation is closure. With two sea skeletons, the second such
	/// end exits the scene, and ExitPeriscope resets the count to zero.
	/// </summary>
	private void AnimationEnded(Spine.AnimationState state, int trackIndex)
	{
		if (string.Equals(state.GetCurrent(trackIndex).animation.name, "closure"))
			_endedTracks++;
		
		if (_endedTracks == 2)
			ExitPeriscope();
	}
	
	/// <summary>
	/// Clears the focus and sea tracks, then restores the world without waiting for closure.
	/// </summary>
	private void DismissPeriscope()
	{
		ClearAnimationStates();	
		ExitPeriscope();
	}
	
	private void ClearAnimationStates()
	{
		_focusObjects[_focusedIndex].state.ClearTrack (0);
		_seaBack.state.ClearTrack(0);
		_seaFront.state.ClearTrack(0);
	}

	private void Update()
	{
		if (_activateFocusedObject)
		{
			_activateFocusedObject = false;
			_focusObjects[_focusedIndex].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Only stores the colors; EnterPeriscope reads them the next time it runs.
	/// </summary>
	public void HandleNight() {
		_backgroundColor = _nightBackgroundColor;
		_objectsColor = _nightObjectsColor;
	}

	public void HandleDay() {
		_backgroundColor = _dayBackgroundColor;
		_objectsColor = _dayObjectsColor;
	}
}
