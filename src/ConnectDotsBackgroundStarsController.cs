/*
 * Every second, starts a coroutine that fades one random star in over 1.5 seconds and out over the
 * next 1.5, so up to three pulses overlap.
 */
using UnityEngine;
using System;
using System.Collections;
using Random = System.Random;

public class ConnectDotsBackgroundStarsController : MonoBehaviour
{
	public UISprite[] _stars;
	private float _currentTime;
	private float _time = 1.0f;
	private Random random = new Random();

	private void Update()
	{
		if (_currentTime < _time)
		{
			_currentTime += Time.deltaTime;
		}
		else
		{
			StartCoroutine(PulseStar());
			_currentTime = 0.0f;
		}
	}

	private IEnumerator PulseStar()
	{
		// Next(0, 24) yields 0 to 23, so _stars needs at least 24 entries.
		UISprite star = _stars[random.Next(0, 24)];

		float currentTime = 0.0f;
		float time = 1.5f;

		while(currentTime <= time * 2)
		{
			if(currentTime <= time)
			{
				star.color = new Color(star.color.r, star.color.g, star.color.b, currentTime / time);
				currentTime += Time.deltaTime;
				yield return null;
			}
			else
			{
				// The fade-out alpha equals (2 * time - currentTime) / time; at currentTime 2.25
				// it is 0.5.
				star.color = new Color(star.color.r, star.color.g, star.color.b, (time - (currentTime - time)) / time);
				currentTime += Time.deltaTime;
				yield return null;
			}
		}
	}
}
