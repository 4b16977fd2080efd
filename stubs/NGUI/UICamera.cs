// Stand-in for NGUI (Tasharen's UI library): UICamera (touch delivery as NGUI messages), NGUITools
using Action = System.Action;
using UnityEngine;

/// Delivers the host's touches to the touched object as NGUI does: by SendMessage of OnPress,
/// OnClick and OnDrag. The caller names the object; while the finger is down, the engine's Input
/// reports it at the object's point on the screen.
public class UICamera : MonoBehaviour
{
	/// This project's addition: while false, no touch is delivered.
	public static bool InputEnabled { get; set; } = true;

	/// The last touch: its point is the touched object's position.
	public static RaycastHit lastHit;

	/// How far a dragging finger moves in a frame, in pixels.
	const float DragStep = 40f;

	/// A tap: OnPress(true), OnPress(false), OnClick. False when nothing was delivered (input
	/// off, object missing or inactive, collider or button disabled).
	public static bool Touch(GameObject go) { return Press(go, 0f, Vector2.zero, true); }

	/// A tap whose finger stays down for seconds before it lifts (and clicks).
	public static bool Hold(GameObject go, float seconds) { return Press(go, seconds, Vector2.zero, true); }

	/// A drag: OnPress(true), OnDrag a step a frame along delta (screen pixels), OnPress(false); no click.
	public static bool Drag(GameObject go, Vector2 delta) { return Press(go, 0f, delta, false); }

	/// The finger comes down on the next frame (OnPress(true), touch Began), moves a step a frame
	/// (OnDrag, Moved), stays (Stationary) until seconds have passed, and lifts on the frame after
	/// (OnPress(false), Ended, then the click), as a touch spans frames on a device.
	static bool Press(GameObject go, float seconds, Vector2 delta, bool click)
	{
		if (!BeginTouch(go)) return false;
		Vector2 at = ScreenPoint(go);
		int steps = Mathf.CeilToInt(delta.magnitude / DragStep), step = 0;
		float downTime = 0f;
		Action frame = null;
		frame = () =>
		{
			if (step == 0)
			{
				downTime = Time.time;
				Input.SetTouch(at, TouchPhase.Began);
				go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			}
			else if (step <= steps)
			{
				at += delta / steps;
				Input.SetTouch(at, TouchPhase.Moved);
				go.SendMessage("OnDrag", delta / steps, SendMessageOptions.DontRequireReceiver);
			}
			else if (Time.time < downTime + seconds) Input.SetTouch(at, TouchPhase.Stationary);
			else
			{
				Input.SetTouch(at, TouchPhase.Ended);
				go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				if (click && go != null && go.activeInHierarchy) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				return;
			}
			step = Mathf.Min(step + 1, steps + 1);
			Engine.NextFrame(frame);
		};
		Engine.NextFrame(frame);
		return true;
	}

	static bool BeginTouch(GameObject go)
	{
		if (!InputEnabled || go == null || !go.activeInHierarchy) return false;
		Collider c = go.GetComponent<Collider>();
		if (c != null && !c.enabled) return false;
		UIButton b = go.GetComponent<UIButton>();
		if (b != null && !b.TakesTouches) return false;
		lastHit.point = go.transform.position;
		return true;
	}

	/// The host's view of an object: its point on the screen, through the camera that sees it (the nearest
	/// camera in its scene branch, else the main camera).
	public static Vector2 ScreenPoint(GameObject go)
	{
		Camera cam = null;
		for (Transform t = go.transform; t != null && cam == null; t = t.parent) cam = t.GetComponentInChildren<Camera>();
		if (cam == null) cam = Camera.main;
		Vector3 p = go.transform.position;
		return cam != null ? (Vector2)cam.WorldToScreen(p) : new Vector2(Screen.width * 0.5f + p.x, Screen.height * 0.5f + p.y);
	}
}

public static class NGUITools
{
	/// Instantiates the prefab under the parent, at its origin, on the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// The first T on the object or one of its parents.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	/// NGUI re-finds the panels of the widgets below; nothing is drawn here, so there is nothing to redo.
	public static void MarkParentAsChanged(GameObject go) { }
}
