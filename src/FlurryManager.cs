/*
 * Keeps one persistent component that opens and closes an agent session as the app starts, pauses,
 * resumes and quits. A one-time PlayerPrefs flag marks the first launch, and an "Application Open"
 * event records the connection type. Each new agent session logs a "StartSession" event built from
 * device info and other managers.
 */
using UnityEngine;
using Syvelix.BravaVo;
using System.Collections.Generic;

public class FlurryManager : MonoBehaviour 
{
	private const string FlurryInstallKey = "FlurryInstallKey";
	
	private Syvelix.BravaVo.FlurryAgent _flurryAgent;
	
	private static FlurryManager _instance;
	public static FlurryManager Instance
	{
		get 
		{
			if (_instance == null)
			{
		        _instance = FindObjectOfType(typeof(FlurryManager)) as FlurryManager;
			
		        if (_instance != null)
		        {
		            _instance.StartSession();
		        }
			}
			
	        return _instance;
		}
	}
	
	void Awake()
	{
		// The first Awake claims the singleton and starts a session. DontDestroyOnLoad keeps the
		// object alive across scene loads.
		if (_instance == null) 
		{
			_instance = this;
			StartSession();
		}
			
		DontDestroyOnLoad(this);
	}
	
	void OnApplicationQuit()
	{
		EndSession();
	}
	
	void Start ()
	{
		// The flag is saved right away, so "Application Installed" is logged only on the first
		// launch that gets this far.
		if (PlayerPrefs.GetInt(FlurryInstallKey, 0) == 0)
		{
			PlayerPrefs.SetInt(FlurryInstallKey, 1);
			PlayerPrefs.Save();
			AnalyticsManager.Instance.LogEvent("Application Installed", AnalyticsManager.TYPE_FLURRY);
		}
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		string internetType = "NoConnection";
		
		// The connection type is "NoConnection" when offline, "WiFi" on Wi-Fi, and "Other"
		// otherwise.
		if(PlatformUtils.IsConnected())
		{
			internetType = PlatformUtils.IsConnectedViaWifi() ? "WiFi" : "Other";
		}
		
		parameters.Add("Network Connection", internetType);
		AnalyticsManager.Instance.LogEvent("Application Open", parameters, AnalyticsManager.TYPE_FLURRY);
	}
	
	void OnApplicationPause(bool pause)
	{
		if (pause) 
		{
			EndSession();
		}
		else
		{
			StartSession();
		}
	}
	
	/// <summary>
	/// Guarded by the agent field, so repeated calls from Awake, Instance or a resume start only
	/// one session. Reading AnalyticsManager.Instance here may run that manager's Init on its first
	/// access.
	/// </summary>
	private void StartSession()
	{
		if (this._flurryAgent == null)
		{
			this._flurryAgent = new Syvelix.BravaVo.FlurryAgent();
			this._flurryAgent.StartSession();
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("freeDiskSpace", AnalyticsHelper.GetValueRange(StoragePlugin.GetInternalFreeMBSpace(), 100f));
			parameters.Add("daysSinceInstall", AnalyticsManager.Instance.DaysSinceInstall.ToString());
			parameters.Add("rangeOfDaysSinceInstall", AnalyticsHelper.GetValueRange(AnalyticsManager.Instance.DaysSinceInstall, 5));
			parameters.Add("videoStreaming", VideoManager.Instance.StreamVideos.ToString());
			parameters.Add("subscription", SubscriptionManager.Instance.Subscribed.ToString());
			parameters.Add("subscriptionExpired", SubscriptionManager.Instance.SubscriptionExpired.ToString());
			parameters.Add("device/gpu/npot", SystemInfo.deviceModel + " / " + SystemInfo.graphicsDeviceName + " / " + SystemInfo.npotSupport);
			parameters.Add("os", SystemInfo.operatingSystem);
			AnalyticsManager.Instance.LogEvent("StartSession", parameters, AnalyticsManager.TYPE_FLURRY | AnalyticsManager.TYPE_LOCALYTICS, true);
		}
	}
	
	/// <summary>
	/// Clearing the field lets the next StartSession create a fresh agent and log a new
	/// "StartSession" event.
	/// </summary>
	private void EndSession()
	{
		if (this._flurryAgent != null)
		{
			this._flurryAgent.EndSession();
			this._flurryAgent = null;
		}
	}
}
