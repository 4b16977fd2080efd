/*
 * Tints this object's sprite and Spine skeleton between a day color and a night color. Callers
 * pick a fixed state with SetAsDay or SetAsNight, or pass a progress value to one of the two
 * transition methods. Every path sends one color through both setter helpers, and each helper
 * skips its renderer when that component is absent.
 */
using UnityEngine;

public class DayCycleColorController : MonoBehaviour 
{
	public Color _dayColor = Color.white;
	public Color _nightColor = Color.white;

	public float _blendFactor = 1f;
	
	private SpriteRenderer _spriteRenderer;
	private SkeletonRenderer _skeletonRenderer;
	private SkeletonAnimation _skeleton;

	private void Awake() 
	{
		_spriteRenderer = GetComponent<SpriteRenderer>();
		
		_skeleton = GetComponent<SkeletonAnimation>();
		_skeletonRenderer = GetComponent<SkeletonRenderer>();

		// Awake pulls each night channel toward white by _blendFactor. A factor of 1 leaves it
		// unchanged and 0 makes it white; e.g. r 0.2 with factor 0.5 gives 1 - 0.8 * 0.5 = 0.6.
		// Alpha is not touched.
		_nightColor.r = 1.0f - (1.0f - _nightColor.r) * _blendFactor;
		_nightColor.g = 1.0f - (1.0f - _nightColor.g) * _blendFactor;
		_nightColor.b = 1.0f - (1.0f - _nightColor.b) * _blendFactor;
	}
	
	public void SetAsDay()
	{
		SetSpriteRendererColor(_dayColor);
		SetSkeletonRendererColor(_dayColor);
	}
	
	public void SetAsNight()
	{
		SetSpriteRendererColor(_nightColor);
		SetSkeletonRendererColor(_nightColor);
	}

	public void TransitionDayNight(float t)
	{
		// Color.Lerp clamps t to 0..1, so 0 gives the day color and 1 the night color.
		Color color = Color.Lerp(_dayColor, _nightColor, t);
		SetSpriteRendererColor(color);
		SetSkeletonRendererColor(color);
	}

	public void TransitionNightDay(float t)
	{
		Color color = Color.Lerp(_nightColor, _dayColor, t);
		SetSpriteRendererColor(color);
		SetSkeletonRendererColor(color);
	}

	private void SetSpriteRendererColor(Color color)
	{
		if (_spriteRenderer != null)
		{
			_spriteRenderer.color = color;
		}
	}

	private void SetSkeletonRendererColor(Color color)
	{
		if (_skeletonRenderer != null)
		{
			_skeleton.skeleton.R = color.r;
			_skeleton.skeleton.G = color.g;
			_skeleton.skeleton.B = color.b;
			_skeleton.skeleton.A = color.a;
		}
	}
}
