using System.Collections;
using UnityEngine;

/// <summary>
/// Fades the SpriteRenderer on this object, e.g. a partner logo shown over an NGUI popup.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class SpriteFader : MonoBehaviour
{
	private SpriteRenderer _spriteRenderer;

	private void Awake()
	{
		_spriteRenderer = GetComponent<SpriteRenderer>();
	}

	/// <summary>
	/// Takes the alpha from its current value to 0 over duration seconds; a fade already running
	/// is replaced.
	/// </summary>
	public void FadeOut(float duration)
	{
		StopAllCoroutines();
		StartCoroutine(FadeAlpha(0f, duration));
	}

	private IEnumerator FadeAlpha(float targetAlpha, float duration)
	{
		Color color = _spriteRenderer.color;
		float startAlpha = color.a;
		float time = 0f;

		while (time < duration)
		{
			time += Time.deltaTime;
			color.a = Mathf.Lerp(startAlpha, targetAlpha, time / duration);
			_spriteRenderer.color = color;
			yield return null;
		}

		color.a = targetAlpha;
		_spriteRenderer.color = color;
	}
}
