/*
 * Holds a wagon's identifying strings as serialized fields exposed read-only, and after the base
 * start hangs the badge anchor on the skeleton's "status_tag_position" slot so the badges follow
 * that slot.
 */
using Spine;
using UnityEngine;
using System;
using Syvelix.BravaVo;

public class SkinnableTalviRixWagonController : SkinnableWagonController
{
	[SerializeField]
	private string _bundleId;
	[SerializeField]
	private string _applicationId;
	[SerializeField]
	private string _applicationUrlScheme;
	[SerializeField]
	private string _storeId;

	public GameObject _badgesAnchor;

	public string BundleId { get { return _bundleId; } }
	public string ApplicationId { get { return _applicationId; } }
	public string ApplicationUrlScheme { get { return _applicationUrlScheme; } }
	public string StoreId { get { return _storeId; } }

	protected new void Start()
	{
		base.Start();

		var positionSlot = _skeletonAnimation.skeleton.FindSlot("status_tag_position");
		positionSlot.Attachment = new GameObjectAttachment(_badgesAnchor, "Badge");

	}
}
