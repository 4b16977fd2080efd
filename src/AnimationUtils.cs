using UnityEngine;

public static class AnimationUtils
{
	/// <summary>
	/// Called every frame: swings the object about its z axis on a sine of the clock, up to angle
	/// radians either side, speed radians of phase per second.
	/// </summary>
	public static void Shake(GameObject target, float angle, float speed)
	{
		float degrees = Mathf.Sin(Time.time * speed) * angle * Mathf.Rad2Deg;
		target.transform.localRotation = Quaternion.Euler(0, 0, degrees);
	}
}
