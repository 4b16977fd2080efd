/*
 * Base for Spine-driven wagons. It links each wagon to its left and right neighbours so that idle
 * animations on adjacent wagons run at offset phases, tints skeletons, and shows a badge based on
 * subscription. Enabling it subscribes UpdateFlag to lock, unlock, badge and language events,
 * aligns the animation with a neighbour, and refreshes the badge; OnDisable removes those
 * subscriptions. Subclasses override UpdateFlag and OnDisable.
 */
using UnityEngine;
using Spine;
using Syvelix.BravaVo;

public class SkinnableWagonController : WagonController, ILanguageChangeListener
{
	public SkeletonAnimation _skeletonAnimation;
	public SkeletonAnimation _additionalSkeletonAnimation;
	private SkinnableWagonController _leftWagon;
	private SkinnableWagonController _rightWagon;
	public BadgeController _badges;

	/// <summary>
	/// With one phase or fewer no alignment happens; with N phases, a wagon's idle track trails its
	/// left neighbour by 1/N of the animation length.
	/// </summary>
	public int _numberOfIdleAnimationPhases = 1;

	public SkeletonAnimation SkeletonAnimation
	{
		get { return _skeletonAnimation; }
	}

	public SkinnableWagonController LeftWagonController
	{
		get { return _leftWagon; }
		set { _leftWagon = value; }
	}

	public SkinnableWagonController RightWagonController
	{
		get { return _rightWagon; }
		set { _rightWagon = value; }
	}

	new protected void Start()
	{
		base.Start();
	}

	new protected void OnEnable()
	{
		SubscriptionManager.Instance.RegisterNotifyLock(this.UpdateFlag);
		SubscriptionManager.Instance.RegisterNotifyUnlock(this.UpdateFlag);
		BadgeManager.notifyUpdateWagonFlag += this.UpdateFlag;
		LocationProvider.Instance.RegisterLanguageChangeListener(this);
		UpdateWagon();
		UpdateFlag();
	}

	new protected virtual void OnDisable()
	{
		BadgeManager.notifyUpdateWagonFlag -= this.UpdateFlag;
		var subMan = SubscriptionManager.Instance;
		if (subMan != null)
		{
			subMan.UnregisterNotifyLock(this.UpdateFlag);
			subMan.UnregisterNotifyUnlock(this.UpdateFlag);
		}
		if (LocationProvider.Instance != null)
		{
			LocationProvider.Instance.UnregisterLanguageChangeListener(this);
		}
	}

	new protected void Update()
	{
		base.Update();
	}

	public void Setup()
	{
		if (_numberOfIdleAnimationPhases > 1 && _skeletonAnimation.state != null)
		{
			TrackEntry track = _skeletonAnimation.state.GetCurrent(0);
			if (_leftWagon != null && _leftWagon.gameObject.activeSelf)
			{
				TrackEntry leftTrack = _leftWagon.SkeletonAnimation.state.GetCurrent(0);
				UpdateAnimation(leftTrack, track, -1.0f / _numberOfIdleAnimationPhases);
			}
		}
	}

	private void UpdateWagon()
	{
		if (_numberOfIdleAnimationPhases > 1 && _skeletonAnimation.state != null)
		{
			TrackEntry track = _skeletonAnimation.state.GetCurrent(0);
			// The left neighbour takes precedence; the right neighbour is used, with a positive
			// offset, only when the left one is missing or inactive.
			if (_leftWagon != null && _leftWagon.gameObject.activeSelf)
			{
				TrackEntry leftTrack = _leftWagon.SkeletonAnimation.state.GetCurrent(0);
				UpdateAnimation(leftTrack, track, -1.0f / _numberOfIdleAnimationPhases);
			}
			else if (_rightWagon != null && _rightWagon.gameObject.activeSelf)
			{
				TrackEntry rightTrack = _rightWagon.SkeletonAnimation.state.GetCurrent(0);
				UpdateAnimation(rightTrack, track, 1.0f / _numberOfIdleAnimationPhases);
			}
		}
	}

	private void UpdateAnimation(TrackEntry track, TrackEntry currentTrack, float offset)
	{
		// The offset is a fraction of endTime; for example, a neighbour at time 1.0, endTime 2.0
		// and 4 phases gives offset -0.25 and a time of 1.0 - 0.5 = 0.5.
		currentTrack.time = track.time + offset * currentTrack.endTime;

		if (_additionalSkeletonAnimation != null)
		{
			TrackEntry additionalTrack = _additionalSkeletonAnimation.state.GetCurrent(0);
			// The additional skeleton copies the main track time so both stay in step.
			additionalTrack.time = currentTrack.time;
		}
	}

	protected void ApplySpineColor(SkeletonAnimation skeleton, Color color)
	{
		// Null components or skeletons not built yet are skipped, so tinting too early has no
		// effect.
		if (skeleton != null 
			&& skeleton.skeleton != null)
		{
			skeleton.skeleton.R = color.r;
			skeleton.skeleton.G = color.g;
			skeleton.skeleton.B = color.b;
			skeleton.skeleton.A = color.a;
		}
	}

	protected virtual void UpdateFlag()
	{
		var subMan = SubscriptionManager.Instance;
		// Default badge rule: hidden for subscribers, free-video label for everyone else.
		if (subMan.Subscribed)
		{
			_badges.HideBadges();
		}
		else
		{
			_badges.SetFreeVideoLabel();
		}
	}

	// Implementing ILanguageChangeListener interface
	public void LanguageChanged()
	{
		UpdateFlag();
	}
}
