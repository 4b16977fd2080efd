/*
 * Rotates the object every frame by rotationsPerSecond full turns per second on each axis, applied
 * in local space.
 */
using UnityEngine;

public class SpinController : MonoBehaviour 
{
	
	public Vector3 rotationsPerSecond = new Vector3(0.0f, 0.1f, 0.0f);

	private Transform _transform;

	private void Start()
	{
		_transform = transform;
	}

	private void Update()
	{
		if (_transform != null)
		{
			ApplyDelta(Time.deltaTime);
		}
	}

	public void ApplyDelta(float delta)
	{
		// Converts revolutions to degrees. At the default 0.1 on Y and a 0.5 s delta, the object
		// turns 18 degrees.
		delta *= 360;
		Quaternion rot = Quaternion.Euler(rotationsPerSecond * delta);
		_transform.rotation = _transform.rotation * rot;
	}
}
