/*
 * A hub button for one puzzle that shows a lock sprite unless the puzzle is free or the player is
 * subscribed. The lock updates whenever SubscriptionManager reports a lock or unlock. A click on a
 * locked button hands off to ScenarioManager; otherwise the button fires GoToMinigame.
 */
using UnityEngine;

using Syvelix.BravaVo;

public class PuzzlesButton : MonoBehaviour
{
	public bool _free;
	public UISprite _lockSprite;

	bool _locked;

	public System.Action GoToMinigame;

	public bool Free { get { return _free; } }	

	public void OnEnable()
	{
		if (SubscriptionManager.Instance != null)
		{
			SubscriptionManager.Instance.RegisterNotifyUnlock(Unlock);
			SubscriptionManager.Instance.RegisterNotifyLock(Lock);
		}
		SetLockStatus();
		Refresh();
	}

	public void OnDisable()
	{
		if (SubscriptionManager.Instance != null)
		{
			SubscriptionManager.Instance.UnregisterNotifyUnlock(Unlock);
			SubscriptionManager.Instance.UnregisterNotifyLock(Lock);
		}
	}

	public void Update()
	{
		Refresh();
	}

	public void Unlock()
	{
		Debug.Log("[Puzzles] Unlock");
		SetLockStatus();
		Refresh();
	}

	public void Lock()
	{
		Debug.Log("[Puzzles] Lock");
		SetLockStatus();
		Refresh();
	}

	void SetLockStatus()
	{
		// SubscriptionManager.Instance must exist here unless the button is free.
		_locked = (_free ? false : (SubscriptionManager.Instance.Subscribed ? false : true));
	}

	void Refresh()
	{
		// The sprite is toggled only when its state differs, so the per-frame call from Update
		// does nothing on most frames.
		if (_lockSprite.gameObject.activeSelf != _locked) 
			_lockSprite.gameObject.SetActive(_locked);
	}

	void OnClick()
	{
		if (_locked)
		{
			AudioManager.Instance.Play("LockedGame", false);
			ScenarioManager.Instance.HandleOnClickLockedPuzzle();
		}
		else
		{
			if (AudioManager.Instance != null)
				AudioManager.Instance.Play("Select", false);

			Extensions.Fire(GoToMinigame);
		}
	}
}
