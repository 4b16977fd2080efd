/*
 * Drives one background comet through a repeating cycle. It waits five seconds, then for twenty
 * seconds moves the comet in a straight line from a random point at y 1.5 to a random point at y
 * -1.5 on the other side of x zero, pulsing its alpha as it goes, and then resets. Update advances
 * both timers and picks the phase. GenerateRoute runs once per cycle, guarded by _routeGenerated,
 * before TransformAndChangeAlpha places the comet each frame.
 */
using System;
using UnityEngine;

public class ConnectDotsBackgroundCometsController : MonoBehaviour
{
    public ConnectDotsComet _comet;
	private float _startTime = 5.0f;
	private float _duration = 20.0f;
	private System.Random _random = new System.Random();
	private bool _alphaUp = true;
	private float _currentAlpha = 1.0f;
	private float _currentStartTime;
	private float _currentDurationTime;
	private float _x1;
	private float _x2;
	private float _x3;
	private float _y1;
	private float _y2;
	private float _y3;
	private bool _routeGenerated;

	private void Update()
	{
		if (_currentStartTime < _startTime)
		{
			_currentStartTime += Time.deltaTime;
		}
		else if (_currentDurationTime < _duration)
		{
			if (!_routeGenerated)
			{
				GenerateRoute();
			}

			TransformAndChangeAlpha();
			_currentDurationTime += Time.deltaTime;
		}
		else
		{
			StartAgain();
		}
	}

	private void GenerateRoute()
	{
		// Next's upper bound is exclusive, so x1 runs from -4.0 to 4.0 in steps of 0.1.
		_x1 = _random.Next(-40, 41) / 10.0f;
		_y1 = 1.5f;

		// x2 is drawn from the opposite side of zero, so the path always crosses the middle; x1 =
		// 2.3 gives x2 between -4.0 and -0.1.
		if (_x1 >= 0)
		{
			_x2 = _random.Next(-40, 0) / 10.0f;
		}
		else
		{
			_x2 = _random.Next(0, 41) / 10.0f;
		}

		_y2 = -1.5f;

		_routeGenerated = true;

		// Turns the sprite's +x axis to point along the vector from the end point back to the
		// start point.
		_comet.transform.rotation = Quaternion.FromToRotation(new Vector3(1, 0, 0), new Vector3(_x1 - _x2, _y1 - _y2,0));
	}

	private void TransformAndChangeAlpha()
	{
		// Both branches reduce to x1 + (x2 - x1) * t / duration; x1 = 2, x2 = -3, t = 10 gives 2 -
		// 0.25 * 10 = -0.5.
		if (_x2 > _x1)
		{
			_x3 = _x1 + ((_x2 - _x1) / _duration) * _currentDurationTime;
		}
		else
		{
			_x3 = _x1 - ((_x1 - _x2) / _duration) * _currentDurationTime;
		}

		_y3 = _y1 - ((_y1 - _y2) / _duration) * _currentDurationTime;

		_comet.transform.position = new Vector3(_x3, _y3, 2.3f);

		// Alpha moves 0.025 per frame rather than per second, so a full swing between 1 and 0
		// takes about 40 frames, whatever the frame rate.
		if (_alphaUp && _currentAlpha >= 1.0f)
		{
			_alphaUp = false;
		}
		else if (!_alphaUp && _currentAlpha <= 0.0f)
		{
			_alphaUp = true;
		}

		if (_alphaUp)
		{
			_currentAlpha += 0.025f;
		}
		else
		{
			_currentAlpha -= 0.025f;
		}

		_comet.CommetSprite.color = new Color(_comet.CommetSprite.color.r, _comet.CommetSprite.color.g,
			_comet.CommetSprite.color.b, _currentAlpha);
	}

	private void StartAgain()
	{
		// Returns the comet to top centre at full alpha and clears _routeGenerated, so the next
		// cycle picks a new route.
		_comet.transform.position = new Vector3(0, 1.5f, 2.3f);
		_comet.transform.Rotate(new Vector3(0, 0, 0));
        _currentStartTime = 0.0f;
		_currentDurationTime = 0.0f;
		_alphaUp = true;
		_comet.CommetSprite.color = new Color(_comet.CommetSprite.color.r, _comet.CommetSprite.color.g,
			_comet.CommetSprite.color.b, 1.0f);

		_routeGenerated = false;
	}
}
