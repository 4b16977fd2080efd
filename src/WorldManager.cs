using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The World scene's manager. Every CircleController registers here, and the world turns by turning
/// all of them together. The player turns it by dragging this object's touch surface (NGUI OnPress
/// and OnDrag); a release leaves the circles spinning on with inertia. Positive angles move the
/// objects to the left, toward larger angles on the circle.
/// </summary>
public class WorldManager : MonoBehaviour
{
	private static List<CircleController> _worldCircleListeners = new List<CircleController>();
	private static bool _introExecuted;
	private static ScenarioManager _openHandledBy;
	private static WorldManager _instance;

	/// <summary>
	/// False while a finger is down on the world or on a HUD button, or while the camera zooms;
	/// taps and UI changes wait for it to be true again.
	/// </summary>
	public static bool DragReleased = true;

	/// <summary>
	/// Set while a popup is open; the world then ignores drags.
	/// </summary>
	public static bool BlockDrag;

	/// <summary>
	/// Called when a drag of the world begins and when it ends.
	/// </summary>
	public static Action OnDragStart;
	public static Action OnDragFinish;

	/// <summary>
	/// The circles of the train's front and back locomotives, kept by the wagon factory.
	/// </summary>
	public static CircleController FirstLocomotiveCircleController;
	public static CircleController LastLocomotiveCircleController;

	/// <summary>
	/// Degrees the world turns per pixel dragged.
	/// </summary>
	private const float DegreesPerPixel = 0.1f;

	private bool _pressed;
	private bool _dragging;
	private int _dragFrames;
	private bool _canCheckUpdate;

	public static void RegisterWorldCircleListener(CircleController listener)
	{
		if (!_worldCircleListeners.Contains(listener))
		{
			_worldCircleListeners.Add(listener);
		}
	}

	public static void UnregisterWorldCircleListener(CircleController listener)
	{
		_worldCircleListeners.Remove(listener);
	}

	/// <summary>
	/// Turns every registered circle by angle degrees (each scaled by its own angular speed).
	/// </summary>
	public static void RotateWorld(float angle)
	{
		for (int i = 0; i < _worldCircleListeners.Count; i++)
		{
			_worldCircleListeners[i].Rotate(angle);
		}
	}

	/// <summary>
	/// Called by the intro (parachute or layer animation) once it has played or been skipped: the
	/// HUD comes up, and the first time in a launch the app's open is handled (sign-in by token and
	/// the scenario's open offers).
	/// </summary>
	public static void IntroExecuted()
	{
		_introExecuted = true;
		WorldCameraController.Instance.EnableHud();
		// The scenario manager lives as long as the launch: the first intro end it sees handles the open.
		if (_openHandledBy != ScenarioManager.Instance)
		{
			_openHandledBy = ScenarioManager.Instance;
			ScenarioManager.Instance.HandleOnOpen();
		}
	}

	/// <summary>
	/// True once the intro of the current World scene is over.
	/// </summary>
	public static bool WorldStarted()
	{
		return _introExecuted;
	}

	/// <summary>
	/// Lets the next frame check for new content again, e.g. after the periscope view closes.
	/// </summary>
	public void OverrideCanCheckUpdate()
	{
		_canCheckUpdate = true;
	}

	private void Awake()
	{
		_instance = this;
		DragReleased = true;
	}

	private void OnEnable()
	{
		// Each return to the world checks once for new content.
		_canCheckUpdate = true;
	}

	private void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
			_introExecuted = false;
		}
	}

	private void Update()
	{
		if (_pressed)
		{
			_dragFrames++;
		}
		else
		{
			for (int i = 0; i < _worldCircleListeners.Count; i++)
			{
				_worldCircleListeners[i].PerformInertia();
			}
		}

		for (int i = 0; i < _worldCircleListeners.Count; i++)
		{
			_worldCircleListeners[i].PerformRegularSpeed();
		}

		// The content check waits until the world is idle, so its screen never interrupts a drag
		// or an open popup.
		if (_canCheckUpdate && WorldStarted() && DragReleased && !BlockDrag)
		{
			_canCheckUpdate = false;
			MainContentController.Instance.CheckForUpdate();
		}
	}

	private void OnPress(bool isDown)
	{
		if (isDown)
		{
			if (BlockDrag || !WorldStarted())
			{
				return;
			}
			_pressed = true;
			_dragging = false;
			_dragFrames = 0;
			DragReleased = false;
			for (int i = 0; i < _worldCircleListeners.Count; i++)
			{
				_worldCircleListeners[i].Speed = 0;
				_worldCircleListeners[i].DragDistance = 0;
			}
		}
		else if (_pressed)
		{
			_pressed = false;
			DragReleased = true;
			if (_dragging)
			{
				_dragging = false;
				// The release speed is the mean turn per frame of the drag, e.g. 30 degrees over
				// 10 frames keeps spinning at 3 degrees a frame, slowing down.
				float frames = Mathf.Max(_dragFrames, 1);
				for (int i = 0; i < _worldCircleListeners.Count; i++)
				{
					CircleController circle = _worldCircleListeners[i];
					circle.Speed = circle.DragDistance / frames;
					circle.DragDistance = 0;
				}
				OnDragFinish.Fire();
			}
		}
	}

	private void OnDrag(Vector2 delta)
	{
		if (!_pressed || BlockDrag)
		{
			return;
		}
		if (!_dragging)
		{
			_dragging = true;
			OnDragStart.Fire();
		}

		// Dragging left turns the world so that its objects follow the finger to the left.
		float angle = -delta.x * DegreesPerPixel;
		for (int i = 0; i < _worldCircleListeners.Count; i++)
		{
			CircleController circle = _worldCircleListeners[i];
			circle.DragDistance += angle * circle._angularSpeed;
		}
		RotateWorld(angle);
	}
}
