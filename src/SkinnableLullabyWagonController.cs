/*
 * Lullaby wagon that, after base Start, places the configured GameObjects into named Spine slots
 * of its skeleton and then runs SetupSpine. SetupSpine tints the main and attached skeletons with
 * _unaviableColor, destroys the optional spin object, and then tints them all white.
 */
using UnityEngine;

using Spine;


using Syvelix.BravaVo;

public class SkinnableLullabyWagonController : SkinnableWagonController
{
	public GameObject _spinObject;
	public ObjectSlotPair[] _attachObjects;
	private SkeletonAnimation[] _attachedSkeletonAnimation;
	public Color _unaviableColor = Color.white;

	void Start()
	{
		base.Start();
		
		// Filled in parallel with _attachObjects, holding the SkeletonAnimation of each slot
		// object.
		_attachedSkeletonAnimation = new SkeletonAnimation[_attachObjects.Length];
		for (int i = 0; i < _attachObjects.Length; i++)
			_attachedSkeletonAnimation[i] = _attachObjects[i].SlotObject.GetComponent<SkeletonAnimation>();

		if (_attachObjects != null)
			foreach (var item in _attachObjects)
				_skeletonAnimation.skeleton.FindSlot(item.SlotName).Attachment = new GameObjectAttachment(item.SlotObject, item.SlotObject.name);

		SetupSpine();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}

	void OnEnable()
	{
		base.OnEnable();
	}

	public void SetupSpine()
	{
		ApplySpineColor(_skeletonAnimation, _unaviableColor);

		if (_attachedSkeletonAnimation != null)
		{
			foreach (var item in _attachedSkeletonAnimation) 
			{
				ApplySpineColor(item, _unaviableColor);
			}
		}

		if (_spinObject != null)
		{
			// Cleared after destroying, so a later SetupSpine call skips this step.
			Destroy(_spinObject);
			_spinObject = null;
		}

		ApplySpineColor(_skeletonAnimation, Color.white);

		if (_attachedSkeletonAnimation != null)
		{
			foreach (var item in _attachedSkeletonAnimation) 
			{
				ApplySpineColor(item, Color.white);
			}
		}
	}
}
