/*
 * Button whose background widens to fit its label. Setting the text resizes the center sprite to
 * the label's scaled width plus a margin and matches the collider to it. Width exposes the
 * resulting scaled width.
 */
using UnityEngine;

public class AutoResizeButton : MonoBehaviour
{
	public BoxCollider _collider;
	public UILabel _text;
	public UISprite _center;
	public float _marginSize;

	private float _width;
	public float Width
	{
		get
		{
			return _width;
		}
	}
	
	public System.Action Callback;
	public System.Action Close;

	public void SetButtonText(string text)
	{
		_text.text = text;
		Resize ();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	public bool IsHidden()
	{
		return !gameObject.activeInHierarchy;
	}

	private void Resize()
	{
		// For example, a 200-wide label at scale 1 with a margin of 40 gives a center width of
		// 240.
		float textScale = _text.width * _text.transform.localScale.x + _marginSize;
		float centerHeight = _center.height * _center.transform.localScale.y;
		
		_center.width = (int)textScale;
		
		_width = _center.width * _center.transform.localScale.x;
		_collider.size = new Vector3(_center.width, centerHeight, 0.01f);
	}
	
	private void OnClick()
	{
		// The collider is disabled before the callbacks run, so the button takes only one click.
		_collider.enabled = false;
		
		Callback.Fire();
		Close.Fire();
	}
}
