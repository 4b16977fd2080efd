// Stand-in for spine-unity (Spine's Unity components): SkeletonRenderer, SkeletonAnimation, inspector attributes
using System;
using UnityEngine;

public class SkeletonRenderer : MonoBehaviour
{
	[NonSerialized] public Spine.Skeleton skeleton = new Spine.Skeleton();
	public float zSpacing;
}

/// <summary>Runs its AnimationState on the frame clock.</summary>
public class SkeletonAnimation : SkeletonRenderer
{
	[NonSerialized] public Spine.AnimationState state = new Spine.AnimationState();

	public void Update()
	{
		state.Update(Time.deltaTime);
	}
}

/// <summary>Inspector marker: the field names an animation.</summary>
[AttributeUsage(AttributeTargets.Field)]
public class SpineAnimation : Attribute
{
	public SpineAnimation(string startsWith = "", string dataField = "") { }
}

/// <summary>Inspector marker: the field names a skin.</summary>
[AttributeUsage(AttributeTargets.Field)]
public class SpineSkin : Attribute
{
}

namespace Spine.Unity
{
	// Some scripts import this namespace but use only the global types above; a namespace needs a type to exist.
	internal static class NamespaceHolder { }
}
