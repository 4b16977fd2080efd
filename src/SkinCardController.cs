/*
 * Drives one skin card drawn by a Spine skeleton. Setup decides whether the card is locked and
 * applies the locked or normal Spine skin. Free skins are never locked; others lock when the
 * scenario locks new skins and there's no subscription. While the card is enabled, subscription
 * lock and unlock notifications rerun Setup. The wagon controller plays intro, outro and selection
 * animations through it, and runs the fade and move coroutines. Clicking a locked card defers to
 * the scenario, otherwise it asks the wagon to switch to this skin.
 */
using UnityEngine;
using System.Collections;
using Spine;

public class SkinCardController : FeatureBase {

	public SceneData.SkinType _skin;

	public SkinWagonController _wagonController;

	/// <summary>
	/// Nullable so Reset can tell whether Start has recorded a position yet.
	/// </summary>
	private Vector3? _originalLocalPosition;

	private SkeletonAnimation	_skeletonAnimation;

	/// <summary>
	/// Recomputed by every Setup call.
	/// </summary>
	private bool	_locked	= true;

	public SceneData.SkinType Skin	{	get	{	return	_skin;	}	}

	[SpineAnimation]
	public string _introAnimationOn = string.Empty;

	[SpineAnimation]
	public string _introAnimationOff = string.Empty;

	[SpineAnimation]
	public string _idleAnimationOn = string.Empty;

	[SpineAnimation]
	public string _idleAnimationOff = string.Empty;

	[SpineAnimation]
	public string _outroAnimationOn = string.Empty;

	[SpineAnimation]
	public string _outroAnimationOff = string.Empty;

	[SpineAnimation]
	public string _selectedLockedAnimation	= string.Empty;

	[SpineAnimation]
	public string _selectedAnimation = string.Empty;

	[SpineAnimation]
	public string _unselectedAnimation = string.Empty;

	[SpineSkin]
	public string _spineSkinLockedName = string.Empty;

	[SpineSkin]
	public string _spineSkinName = string.Empty;
	
	void Start ()
	{
		// Recorded before any MoveCard, so Reset can return the card here.
		_originalLocalPosition = this.transform.localPosition;
		
		Debug.Log (string.Format("PosX: {0} ({1})", _originalLocalPosition.Value.x, _skin));
		
		_skeletonAnimation = this.GetComponent<SkeletonAnimation>();

		// Setup uses _skeletonAnimation, so it must follow GetComponent.
		Setup();
	}

	public void Setup()
	{
		if (isSkinFree()) {
			_locked = false;
		} else {
			// Example: LockNewSkins true and Subscribed false gives a locked card; a subscription
			// or LockNewSkins false unlocks it.
			_locked = ScenarioManager.Instance.LockNewSkins() && (!SubscriptionManager.Instance.Subscribed);
		}

		if (_locked) {
			_skeletonAnimation.skeleton.SetSkin(_spineSkinLockedName);
		} else {
			_skeletonAnimation.skeleton.SetSkin(_spineSkinName);
		}
	}

	public void Reset()
	{
		if(_originalLocalPosition != null)
		{
			this.transform.localPosition = (Vector3)_originalLocalPosition;
		}

		if(_skeletonAnimation != null)
		{
			_skeletonAnimation.skeleton.A = 1.0f;
		}
	}

	/// <summary>
	/// Lock and Unlock do the same work. Setup reads the current subscription state, then the idle
	/// loop follows whether this card holds the current skin.
	/// </summary>
	public void Unlock()
	{
		Debug.Log ("[SkinCardController] Unlock");
		Setup ();

		if (_skin == SkinManager.Instance.CurrentSkin) {
			_skeletonAnimation.state.SetAnimation (0, _idleAnimationOn, true);
		} else {
			_skeletonAnimation.state.SetAnimation (0, _idleAnimationOff, true);
		}
	}

	public void Lock()
	{
		Debug.Log ("[SkinCardController] Lock");
		Setup ();

		if (_skin == SkinManager.Instance.CurrentSkin) {
			_skeletonAnimation.state.SetAnimation (0, _idleAnimationOn, true);
		} else {
			_skeletonAnimation.state.SetAnimation (0, _idleAnimationOff, true);
		}
	}

	/// <summary>
	/// Paired with OnDisable, so only enabled cards react to subscription changes.
	/// </summary>
	public void OnEnable()
	{
		if (SubscriptionManager.Instance != null) {
			SubscriptionManager.Instance.RegisterNotifyUnlock(Unlock);	
			SubscriptionManager.Instance.RegisterNotifyLock(Lock);
		}
	}

	public void OnDisable()
	{
		if (SubscriptionManager.Instance != null) {
			SubscriptionManager.Instance.UnregisterNotifyUnlock(Unlock);	
			SubscriptionManager.Instance.UnregisterNotifyLock(Lock);
		}
	}

	/// <summary>
	/// The one-shot intro is followed by the matching idle loop, queued with zero delay.
	/// </summary>
	public void PlayIntro(bool selected = false)
	{
		if(selected)
		{
			_skeletonAnimation.state.SetAnimation (0, _introAnimationOn, false);
			_skeletonAnimation.state.AddAnimation (0, _idleAnimationOn, true, 0.0f);
		}
		else
		{
			_skeletonAnimation.state.SetAnimation (0, _introAnimationOff, false);
			_skeletonAnimation.state.AddAnimation (0, _idleAnimationOff, true, 0.0f);
		}
	}

	/// <summary>
	/// No animation is queued after the outro.
	/// </summary>
	public void PlayOutro(bool selected = false)
	{
		if(selected)
		{
			_skeletonAnimation.state.SetAnimation (0, _outroAnimationOn, false);
		}
		else
		{
			_skeletonAnimation.state.SetAnimation (0, _outroAnimationOff, false);
		}
	}

	public IEnumerator PlayFadeOut(float fadeTime)
	{
		float currentTime = 0.0f;
		while(currentTime < fadeTime)
		{
			// Alpha falls linearly from 1. With fadeTime 0.5 and currentTime 0.25, A is 0.5. The
			// loop can stop just short of zero, so A is set to 0 afterwards; a fadeTime of 0 goes
			// there at once.
			_skeletonAnimation.skeleton.A = (fadeTime - currentTime) / fadeTime; 
			currentTime += Time.deltaTime;

			yield return null;
		}

		_skeletonAnimation.skeleton.A = 0.0f;
	}

	public IEnumerator MoveCard(float time, Vector3 toPosition)
	{
		Vector3 originalPosition = this.transform.position;
		Vector3 delta = toPosition - originalPosition;

		float currentTime = 0;
		while (currentTime < time)
		{
			// Linear motion in world space: at half the time the card is halfway along delta. The
			// final line snaps exactly onto toPosition.
			this.transform.position = originalPosition + (currentTime * delta / time);
			currentTime += Time.deltaTime;
			yield return null;
		}

		this.transform.position = originalPosition + delta;
	}

	/// <summary>
	/// Locked cards return to the off idle loop, unlocked cards to the on loop.
	/// </summary>
	public void PlaySelectedAnimation()
	{
		if(_locked)
		{
			_skeletonAnimation.state.SetAnimation (0, _selectedLockedAnimation, false);
			_skeletonAnimation.state.AddAnimation (0, _idleAnimationOff, true, 0.0f);
		}
		else
		{
			_skeletonAnimation.state.SetAnimation (0, _selectedAnimation, false);
			_skeletonAnimation.state.AddAnimation (0, _idleAnimationOn, true, 0.0f);
		}
	}

	public void PlayUnselectedAnimation()
	{
		_skeletonAnimation.state.SetAnimation (0, _unselectedAnimation, true);
	}

	/// <summary>
	/// Scans the scene list's FreeSkins; a null list means no skin is free.
	/// </summary>
	private bool isSkinFree() {

		SceneData.SkinType[] freeSkins = SceneManager.Instance.ScenesList.FreeSkins;

		if (freeSkins != null) {
			foreach (SceneData.SkinType skin in freeSkins) {
				if (_skin == skin) {
					return true;
				}
			}
		}
		return false;
	}

	public void OnClick()
	{
		LogFeatureHit(name, ContextState.SkinSelector);
		if(_locked) {
			PlaySelectedAnimation();
			ScenarioManager.Instance.HandleOnClickLockedSkin();
		} else { 
			_wagonController.SwitchSkin(this);
		}
	}
}
