// Stand-in for NGUI (Tasharen's UI library): UIScrollView, UIDragScrollView, UIGrid
using System;
using System.Collections.Generic;
using UnityEngine;

/// Scrolls its children inside the clip region of the UIPanel on the same object: moving the
/// transform one way and the clip offset the other, so the visible area stays where it is.
[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }
	public enum DragEffect { None, Momentum, MomentumAndSpring }

	public Movement movement = Movement.Horizontal;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public bool disableDragIfFits;

	UIPanel mPanel;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	/// Bounds of the child widgets in local space; false when there are none.
	bool GetContentBounds(out Vector2 min, out Vector2 max)
	{
		min = new Vector2(float.MaxValue, float.MaxValue);
		max = new Vector2(float.MinValue, float.MinValue);
		bool any = false;
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
		{
			if (w.transform == transform) continue;
			foreach (Vector3 corner in w.worldCorners)
			{
				Vector3 p = transform.InverseTransformPoint(corner);
				min = Vector2.Min(min, p);
				max = Vector2.Max(max, p);
				any = true;
			}
		}
		return any;
	}

	public bool shouldMove
	{
		get
		{
			Vector2 min, max;
			if (panel == null || !panel.hasClipping || !GetContentBounds(out min, out max)) return false;
			Vector2 view = panel.GetViewSize();
			return movement == Movement.Vertical ? max.y - min.y > view.y
				: movement == Movement.Horizontal ? max.x - min.x > view.x
				: max.x - min.x > view.x || max.y - min.y > view.y;
		}
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		if (panel == null) return;
		Vector2 offset = panel.clipOffset;
		offset.x -= relative.x;
		offset.y -= relative.y;
		panel.clipOffset = offset;
	}

	public void MoveAbsolute(Vector3 absolute)
	{
		MoveRelative(transform.InverseTransformPoint(absolute) - transform.InverseTransformPoint(Vector3.zero));
	}

	/// A drag on the content (from UIDragScrollView), along the allowed axes.
	public void Drag(Vector2 delta)
	{
		if (disableDragIfFits && !shouldMove) return;
		if (movement == Movement.Horizontal) delta.y = 0f;
		else if (movement == Movement.Vertical) delta.x = 0f;
		MoveRelative(new Vector3(delta.x, delta.y, 0f));
		if (dragEffect == DragEffect.MomentumAndSpring) RestrictWithinBounds(true, true, true);
	}

	/// Moves the content so it covers the view (or, when smaller, lies inside it); true if it moved.
	public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
	{
		Vector2 min, max;
		if (panel == null || !panel.hasClipping || !GetContentBounds(out min, out max)) return false;
		Vector2 center = panel.viewCenter, half = panel.GetViewSize() * 0.5f;
		float dx = horizontal ? ConstrainOffset(min.x, max.x, center.x - half.x, center.x + half.x) : 0f;
		float dy = vertical ? ConstrainOffset(min.y, max.y, center.y - half.y, center.y + half.y) : 0f;
		if (dx == 0f && dy == 0f) return false;
		MoveRelative(new Vector3(dx, dy, 0f));
		return true;
	}

	static float ConstrainOffset(float contentMin, float contentMax, float viewMin, float viewMax)
	{
		bool fits = contentMax - contentMin <= viewMax - viewMin;
		if (fits ? contentMin < viewMin : contentMin > viewMin) return viewMin - contentMin;
		if (fits ? contentMax > viewMax : contentMax < viewMax) return viewMax - contentMax;
		return 0f;
	}

	/// Scrolls to a position: x 0 shows the content's left edge, 1 its right; y 0 the top, 1 the bottom.
	public void SetDragAmount(float x, float y, bool restrictWithinPanel)
	{
		Vector2 min, max;
		if (panel == null || !panel.hasClipping || !GetContentBounds(out min, out max)) return;
		Vector2 center = panel.viewCenter, size = panel.GetViewSize();
		float targetX = min.x + size.x * 0.5f + x * (max.x - min.x - size.x);
		float targetY = max.y - size.y * 0.5f - y * (max.y - min.y - size.y);
		Vector3 move = new Vector3(movement != Movement.Vertical ? center.x - targetX : 0f,
			movement != Movement.Horizontal ? center.y - targetY : 0f, 0f);
		MoveRelative(move);
		if (restrictWithinPanel) RestrictWithinBounds(true, true, true);
	}

	/// Back to the start: the top-left of the content in view.
	public void ResetPosition()
	{
		SetDragAmount(0f, 0f, false);
	}
}

/// Put on scroll view items: drags on the item scroll the view it sits in.
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void OnDrag(Vector2 delta)
	{
		if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (scrollView != null && enabled) scrollView.Drag(delta);
	}
}

/// Lays out its active children in cells, row after row (maxPerLine per row, 0 for one row).
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public Comparison<Transform> onCustomSort;

	bool mReposition;

	/// Set to lay out again on the next Update.
	public bool repositionNow { get { return mReposition; } set { mReposition = value; } }

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (mReposition) Reposition();
	}

	public void Reposition()
	{
		mReposition = false;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf) list.Add(t);
		}
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		else if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);

		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, 0f - cellHeight * y, z)
				: new Vector3(cellWidth * y, 0f - cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
