/*
 * Extension helpers for the UI code: reparenting that keeps local transform values, an in-place
 * shuffle, null-safe delegate calls, coroutines that wait on an animation or fade a panel, and
 * small object and skeleton helpers.
 */
using System;

using System.Collections.Generic;
using System.Collections;

using UnityEngine;

public static class Extensions
{

	public static void SetParentAndCopyTransform(this Transform child, Transform parent)
	{
		// SetParent keeps the world pose and rewrites the local values, so saving and restoring
		// them keeps the child's local offset, scale and rotation under the new parent.
		Vector3 localPosition = child.localPosition;
		Vector3 localScale = child.localScale;
		Quaternion localRotation = child.localRotation;
		child.SetParent(parent);
		child.localPosition = localPosition;
		child.localScale = localScale;
		child.localRotation = localRotation;
	}

	public static void Shuffle<T>(this IList<T> list)  
	{  
		System.Random rng = new System.Random();
	    int n = list.Count;  
	    // Each pass swaps slot n with a random slot from 0 to n; for three items n takes 2 then 1,
	    // and lists of zero or one item are left unchanged.
	    while (n > 1) 
		{  
	      n--;  
	      int k = rng.Next(n + 1);  
	      T value = list[k]; 
		  list[k] = list[n]; 
		  list[n] = value; 
    	} 
    }

	public static void Fire(this Action action)
	{
		// Calling a null delegate would throw, so each Fire does nothing when no handler is
		// attached.
		if (action != null)
			action();
	}

	public static void Fire<T>(this Action<T> action, T arg)
	{
		if (action != null)
			action(arg);
	}

	public static void Fire<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
	{
		if (action != null)
			action(arg1, arg2);
	}

	public static void Fire(this Action<string> action, string textParameter)
	{
		if (action != null)
			action(textParameter);
	}

	public static IEnumerator PlayUntilTheEnd (this Animation animation)
	{
		if (animation != null) 
		{
			animation.Play ();
			// Yields one frame at a time until the animation stops; a null animation ends the
			// coroutine at once.
			while (animation.isPlaying) 
			{
				yield return null;
			}
		}
	}

	public static IEnumerator PlayUntilTheEnd (this Animation animation, string animationName)
	{
		if (animation != null) 
		{
			animation.Play (animationName);
			while (animation.isPlaying) 
			{
				yield return null;
			}
		}
	}

	public static IEnumerator AlphaFade(this UIPanel panel, float alphaIn, float alphaOut, float time)
	{
		if(panel != null)
		{
			float	elapsedTime = 0;
			// Mathf.Lerp clamps its factor, so with time 2 the alpha is halfway after one second
			// and ends on alphaOut; a time of 0 or less leaves alpha unchanged.
			while(elapsedTime < time)
			{
				elapsedTime		+= Time.deltaTime;
				panel.alpha		= Mathf.Lerp(alphaIn, alphaOut, elapsedTime/time);
				yield return null;
			}		
		}
	}

	public static void ApplyColor(this SkeletonAnimation animation, Color color)
    {
        animation.skeleton.R = color.r;
        animation.skeleton.G = color.g;
        animation.skeleton.B = color.b;
        animation.skeleton.A = color.a;     
    }

	public static void ForceSetActive(this GameObject rootObject, bool active)
	{
        rootObject.SetActiveRecursively(active);
    }

	public static bool IsNullOrEmpty(this System.Collections.ICollection collection) 
	{				  
		return collection == null || !((collection.Count > 0));
	}
}
