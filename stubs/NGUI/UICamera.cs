// Stand-in for NGUI (Tasharen's UI library): UICamera (touch delivery as NGUI messages), NGUITools
using Action = System.Action;
using UnityEngine;

/// Delivers the host's touches to the touched object as NGUI does: by SendMessage of OnPress,
/// OnClick and OnDrag. No raycasting: the caller names the object.
public class UICamera : MonoBehaviour
{
	/// This project's addition: while false, no touch is delivered.
	public static bool InputEnabled { get; set; } = true;

	/// The last touch: its point is the touched object's position.
	public static RaycastHit lastHit;

	/// A tap: OnPress(true), OnPress(false), OnClick. False when nothing was delivered (input
	/// off, object missing or inactive, collider or button disabled).
	public static bool Touch(GameObject go)
	{
		return Press(go, () => { if (go != null && go.activeInHierarchy) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); });
	}

	/// A drag: OnPress(true), OnDrag(delta), OnPress(false); no click.
	public static bool Drag(GameObject go, Vector2 delta)
	{
		return Press(go, null, () => go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver));
	}

	/// The finger comes down on the next frame (OnPress(true), mouse button 0 down) and lifts on the one after
	/// (OnPress(false), mouse button 0 up, then the click), as a touch spans frames on a device.
	static bool Press(GameObject go, Action afterRelease, Action whileDown = null)
	{
		if (!BeginTouch(go)) return false;
		Engine.NextFrame(() =>
		{
			Input._mouseDownFrame = Time.frameCount;
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			if (whileDown != null) whileDown();
			Engine.NextFrame(() =>
			{
				Input._mouseUpFrame = Time.frameCount;
				go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				if (afterRelease != null) afterRelease();
			});
		});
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
