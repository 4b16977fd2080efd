// Stand-in for spine-unity (Spine's Unity components): SkeletonRenderer, SkeletonAnimation, inspector attributes
using System;
using UnityEngine;

public class SkeletonRenderer : MonoBehaviour
{
	public SkeletonDataAsset skeletonDataAsset;
	public float zSpacing;
	[NonSerialized] Spine.Skeleton _skeleton;

	/// <summary>Built from the data asset on first use (a skeleton with no data has its slots made on first ask).</summary>
	public Spine.Skeleton skeleton
	{
		get
		{
			if (_skeleton == null) _skeleton = skeletonDataAsset == null ? new Spine.Skeleton() : new Spine.Skeleton(skeletonDataAsset.GetSkeletonData(false));
			return _skeleton;
		}
	}
}

/// <summary>The skeleton's exported JSON.</summary>
public class SkeletonDataAsset : ScriptableObject
{
	public TextAsset skeletonJSON;

	public Spine.SkeletonData GetSkeletonData(bool quiet) { return Spine.SkeletonData.FromJson(skeletonJSON.text); }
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
