/*
 * Copies the serialized color onto the sprite renderer every frame, so any change to _color shows
 * at once.
 */
using UnityEngine;

public class TextureColorUpdater : MonoBehaviour 
{
	[SerializeField]
	private Color _color;
	private SpriteRenderer _spriteRenderer;

	private void Awake()
	{
		_spriteRenderer = GetComponent<SpriteRenderer>();
	}

	private void Update()
	{
		if (_spriteRenderer != null)
		{
			_spriteRenderer.color = _color;
		}
	}
}
