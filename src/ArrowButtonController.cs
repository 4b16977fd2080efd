/*
 * Moves a scroll view by a fixed step per arrow press.
 */
using UnityEngine;

public class ArrowButtonController : MonoBehaviour
{
	public UIScrollView _scroll;

	public float _scrollDragAmount = 0.1f;

	private float _scrollPosition;

	private bool _scrolling;

	public void ScrollRight()
	{
		SetScrollDrag(_scrollDragAmount);
	}

	public void ScrollLeft()
	{
		SetScrollDrag(0f - _scrollDragAmount);
	}

	private void SetScrollDrag(float increment)
	{
		// The position changes only here and stays in 0..1: with a 0.1 step, 0.95 becomes 1 going
		// right, and 0 stays 0 going left.
		_scrollPosition = Mathf.Clamp01(_scrollPosition + increment);
		_scroll.SetDragAmount(_scrollPosition, 0f, restrictWithinPanel: false);
	}
}
