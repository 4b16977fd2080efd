/*
 * Grants non-subscribers a daily allowance of free minutes, with the countdown kept by an Android
 * Java plugin. Init reads PlayerPrefs to decide whether today's allowance is new, resumed or
 * spent. StartCounting starts the plugin timer for the full allowance and unlocks content. Update
 * then polls the plugin each frame until the remaining seconds reach zero, and FreeTimeFinished
 * returns to the World scene, shows the expiry popup and locks again. Pause and quit write the
 * remaining seconds back, so a restart on the same day resumes them.
 */
using System;
using UnityEngine;
using Syvelix.BravaVo;

public class FreeTimeManager : MonoBehaviour
{
	private enum FreeTimeState
	{
		NotActive,
		HasFreeTime,
		NoMoreFreeTime
	}

	private const string EVER_USED_FREE_MINUTES = "EverUsedFreeMinutes";

	private const string LAST_USED_FREE_TIME_KEY = "LastUsedFreeTime";

	private const string REMAINING_TODAY_TIMER = "RemainingTodayTimer";

	private FreeTimeManager.FreeTimeState _currentState;

	private static FreeTimeManager _instance;

	private AndroidJavaClass _freeTimePlugin;

	private DateTime _lastUsedFreeTime;

	private float _remainingFreeTime;

	private int _freeMinutes;

	private ShowFreeTimePopupAction.Mode _mode;

	private int _freeDaysPerInvite = 1;

	public int FreeMinutes
	{
		get
		{
			return this._freeMinutes;
		}
	}

	public int FreeDaysPerInvite
	{
		get
		{
			return this._freeDaysPerInvite;
		}
	}

	public ShowFreeTimePopupAction.Mode Mode
	{
		get
		{
			return this._mode;
		}
	}

	public static FreeTimeManager Instance
	{
		get
		{
			if (FreeTimeManager._instance == null)
			{
				FreeTimeManager._instance = (FreeTimeManager)UnityEngine.Object.FindObjectOfType(typeof(FreeTimeManager));
				if (FreeTimeManager._instance == null)
				{
					Debug.LogError("FreeTimeManager not found on scene.");
				}
			}
			return FreeTimeManager._instance;
		}
	}

	private void Awake()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			this._freeTimePlugin = new AndroidJavaClass("com.syvelix.playkids.FreeTimePlugin");
		}
	}

	/// <summary>
	/// Returns true only when the won-minutes popup is shown, which happens when the last recorded
	/// use fell on an earlier day. Subscribed users get false, as do users who already used free
	/// minutes, unless mode is PerDay.
	/// </summary>
	public bool Init(int freeMinutes, int freeDaysPerInvite, ShowFreeTimePopupAction.Mode mode)
	{
		int everUsed = PlayerPrefs.GetInt("EverUsedFreeMinutes", 0);
		this._mode = mode;
		if (SubscriptionManager.Instance.Subscribed)
		{
			return false;
		}
		if (everUsed != 0 && mode != ShowFreeTimePopupAction.Mode.PerDay)
		{
			return false;
		}
		this._freeMinutes = freeMinutes;
		this._freeDaysPerInvite = freeDaysPerInvite;
		DateTime now = DateTime.Now;
		// With no saved value the default is yesterday, so a first run takes the earlier-day
		// branch below. Today's time is stored before the comparison, so later calls on the same
		// day resume instead.
		this._lastUsedFreeTime = DateTime.Parse(PlayerPrefs.GetString("LastUsedFreeTime", DateTime.Now.Subtract(TimeSpan.FromDays(1.0)).ToString()));
		PlayerPrefs.SetString("LastUsedFreeTime", DateTime.Now.ToString());
		PlayerPrefs.Save();
		if (this._lastUsedFreeTime.Date == now.Date)
		{
			// Uses the seconds saved on pause or quit, or the full allowance if none were saved: 5
			// free minutes gives 300 seconds.
			this._remainingFreeTime = PlayerPrefs.GetFloat("RemainingTodayTimer", (float)(60 * this._freeMinutes));
			if (this._remainingFreeTime <= 0f)
			{
				this._currentState = FreeTimeManager.FreeTimeState.NoMoreFreeTime;
			}
			else
			{
				this._currentState = FreeTimeManager.FreeTimeState.HasFreeTime;
				this.SetTimer(this._remainingFreeTime);
			}
			return false;
		}
		// A saved date later than today, such as after the device clock moved back, falls through
		// to false with the state unchanged.
		if (this._lastUsedFreeTime.Date < now.Date)
		{
			WindowsManager.Instance.ShowWonFreeMinutesPopup(this._freeMinutes);
			PlayerPrefs.SetInt("EverUsedFreeMinutes", 1);
			PlayerPrefs.Save();
			AnalyticsManager.Instance.LogEvent("show_free_minutes", AnalyticsManager.BuildWonMinutesPopupEvent(mode.ToString(), this._freeMinutes, this._freeDaysPerInvite), AnalyticsDispatcher.Status.STATUS_DATA_TO_SEND_LIMIT_REACHED, true);
			return true;
		}
		return false;
	}

	public void StartCounting()
	{
		// Always sets the full allowance and discards any resumed remainder before unlocking.
		this._remainingFreeTime = (float)(60 * this._freeMinutes);
		this.SetTimer(this._remainingFreeTime);
		this._currentState = FreeTimeManager.FreeTimeState.HasFreeTime;
		SubscriptionManager.Instance.Unlock();
	}

	public void Update()
	{
		if (this._currentState == FreeTimeManager.FreeTimeState.HasFreeTime)
		{
			if (this._freeTimePlugin != null)
			{
				this._remainingFreeTime = this._freeTimePlugin.CallStatic<float>("getRemainingSeconds", new object[0]);
				// FreeTimeFinished changes the state, which stops this from firing again on later
				// frames.
				if (this._remainingFreeTime <= 0f)
				{
					this.FreeTimeFinished();
				}
			}
			else
			{
				// Without the plugin, that is off Android, the time counts as over on the first
				// frame after it starts.
				this.FreeTimeFinished();
			}
		}
	}

	public void FreeTimeFinished()
	{
		if (AudioManager.Instance != null)
		{
			AudioManager.Instance.Play("Back", false);
			AudioManager.Instance.IncreaseBackgroundVolumeWithFade(1f);
		}
		// Loads the World scene only if it is not already current, then shows the popup.
		if (SceneManager.Instance.CurrentSceneName != SkinManager.Instance.GetSceneName(SceneData.SceneCategory.World))
		{
			SceneManager.Instance.LoadScene(SceneData.SceneCategory.World, true, string.Empty);
		}
		WindowsManager.Instance.ShowFreeMinutesOverPopup(this._freeMinutes, this._freeDaysPerInvite);
		this._currentState = FreeTimeManager.FreeTimeState.NoMoreFreeTime;
		SubscriptionManager.Instance.Lock();
		AnalyticsManager.Instance.LogEvent("show_free_minutes_expired", AnalyticsManager.BuildFreeMinutesOverEvent(this._mode.ToString(), this._freeMinutes, this._freeDaysPerInvite), AnalyticsDispatcher.Status.STATUS_DATA_TO_SEND_LIMIT_REACHED, true);
	}

	private void OnApplicationQuit()
	{
		// A value at or below zero saved after expiry makes a same-day Init set NoMoreFreeTime.
		PlayerPrefs.SetFloat("RemainingTodayTimer", this._remainingFreeTime);
		PlayerPrefs.Save();
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			PlayerPrefs.SetFloat("RemainingTodayTimer", this._remainingFreeTime);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Does nothing when Awake created no plugin class, that is off Android.
	/// </summary>
	private void SetTimer(float time)
	{
		if (this._freeTimePlugin != null)
		{
			this._freeTimePlugin.CallStatic("setTimer", new object[]
			{
				time
			});
		}
	}
}
