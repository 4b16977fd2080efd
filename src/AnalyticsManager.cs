/*
 * Tracks app usage on the device and forwards analytics events to a native Android class through
 * JNI. The first access to Instance finds the component in the scene and runs Init. Init binds the
 * native class, loads the saved counters and watched characters from PlayerPrefs, records the
 * install date and opens or continues a session. Session count and accumulated play time live in
 * PlayerPrefs and are updated on pause, resume and destroy. The logging methods call the native
 * class bound in Init, so Init has to run before any of them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AnalyticsManager : MonoBehaviour
{
	// Tools to use
	public const int TYPE_FLURRY			= 1 << 0;	
	public const int TYPE_KIWI				= 1 << 1;
	public const int TYPE_LOCALYTICS      	= 1 << 2;
	public const int TYPE_FACEBOOK          = 1 << 3;
	// Destination flags that some callers name by provider or by tag; they combine with the TYPE_ values.
	public static class Provider { public const int Flurry = TYPE_FLURRY; public const int Adobe = 1 << 4; }
	/// <summary>
	/// Event and Partner use bits 5 and 6, so none of these flags shares a bit with the TYPE_
	/// values (bits 0 to 3) or with Adobe (bit 4); Provider.Flurry is the same bit as TYPE_FLURRY.
	/// </summary>
	public static class TagType { public const int Event = 1 << 5; public const int Partner = 1 << 6; }
	/// <summary>
	/// none is 0, so ORing it into a mask leaves the mask unchanged.
	/// </summary>
	public static class WorldType { public const int none = 0; }
	
	// Events
	public const string LULLABY_WAGON_OPENED = "Abriu Vagão Lullaby";
	public const string LULLABY_WAGON_SONG_PLAYBACK = "LullabySongPlayback";
	
	/// <summary>
	/// PlayerPrefs keys; the values stored under them persist across launches.
	/// </summary>
	private const string DAY_OF_INSTALL = "DayOfInstall";
	private const string LAST_LOGIN = "LastLogin";
	private const string SESSION_NUMBER = "SessionNumber";
	private const string NUMBER_OF_VIDEOS_WATCHED = "NumberOfVideosWatched";
	private const string CHARACTERS_WATCHED = "CharactersWatched";
	private const string INSTALLED_KEY = "AlreadyInstalled";
	private const string LAST_LOGIN_TIME_SPAN = "LastLoginTimeSpan";
	/// <summary>
	/// In seconds: an open or resume starts a new session only when more than 300 s have passed
	/// since LAST_LOGIN was last stamped.
	/// </summary>
	private const int MINIMUM_TIME_FOR_NEW_SESSION = 300;
	private const int UPDATE_HAS_INTERNET_FREQUENCY = 120;

	/// <summary>
	/// Stays null until Init binds it; calls made through it before then fail.
	/// </summary>
	private AndroidJavaClass _analyticsManagerClass = null;
	
	private static AnalyticsManager _instance;
	
	/// <summary>
	/// Copied into the "Popup Type" parameter by LogSubscribed and LogCarrierClickToSubscribe, so
	/// callers set it before those calls.
	/// </summary>
	private string _subscriptionPopupType = String.Empty;
	public string SubscriptionPopupType {
		get { return this._subscriptionPopupType; }
		set { this._subscriptionPopupType = value; }
	}
	
	private string _subscriptionTrigger = String.Empty;
	public string SubscriptionTrigger {
		get { return this._subscriptionTrigger; }
		set { this._subscriptionTrigger = value; }
	}
	
	private string _referralOrigin = String.Empty;
	public string ReferralOrigin {
		get { return this._referralOrigin; }
		set { this._referralOrigin = value; }
	}
	
	private DateTime _appOpen;
	
	private string _currentCharacter;
	
	public string CurrentCharacter {
		get { return _currentCharacter; }
		set { _currentCharacter = value; }
	}
	
	/// <summary>
	/// Stays null until LoadWatchedCharacters runs in Init; WatchedCharacter does nothing while it
	/// is null.
	/// </summary>
	private List<string> _charactersWatched;
	
	public List<string> CharactersWatched {
		get { return _charactersWatched; }
	}
	
	/// <summary>
	/// Whole days only, set once in Init; for example 2 days and 20 hours gives 2.
	/// </summary>
	private int _daysSinceInstall;
	
	public int DaysSinceInstall {
		get { return _daysSinceInstall; }
	}
	
	private DateTime _installDate;
	
	public DateTime InstallDate {
		get { return _installDate; }
	}
	
	private int _sessionNumber;
	
	public int SessionNumber {
		get { return _sessionNumber; }
	}
	
	private int _numberOfVideosWatched;
	
	public int NumberOfVideosWatched {
		get { return _numberOfVideosWatched; }
	}
	
	/// <summary>
	/// The instance is looked up lazily in the scene. Init runs only when a component is found, so
	/// a null result leaves nothing initialised and the next access searches again.
	/// </summary>
	public static AnalyticsManager Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(AnalyticsManager)) as AnalyticsManager;
				if (_instance != null) {
					_instance.Init();
				}
			}
			
			return _instance;
		}
	}

	/// <summary>
	/// Runs from Init and on every resume; it counts a session only after the minimum gap has
	/// passed since the last one.
	/// </summary>
	private void UpdateSessionEventParameters()
	{
		// On the very first run this sets LAST_LOGIN to now, so IsNewSession sees about 0 s and
		// the first open is not counted as a new session.
		if (!PlayerPrefs.HasKey(LAST_LOGIN))
		{
			PlayerPrefs.SetString(LAST_LOGIN, DateTime.Now.ToString());
		}
		
		if (this.IsNewSession())
		{
			this.UpdateSessionNumber();
			this.UpdateSessionTimeSpan();
			this.ResetSessionTimes();
		}
	}
	
	/// <summary>
	/// LAST_LOGIN is only re-stamped when a new session starts, so the gap is measured from the
	/// start of the last session. For example, a start at 10:00 and a resume at 10:04 gives 240 s,
	/// which is not new; a resume at 10:06 gives 360 s, which is new.
	/// </summary>
	private bool IsNewSession()
	{
        DateTime lastLogin = DateTime.Parse(PlayerPrefs.GetString(LAST_LOGIN, DateTime.Now.ToString()));
        TimeSpan sinceLastOpen = DateTime.Now - lastLogin;
		return sinceLastOpen.TotalSeconds > MINIMUM_TIME_FOR_NEW_SESSION;
	}
	
	/// <summary>
	/// Reads the stored count, adds one and writes it back, so the first counted session is 1.
	/// </summary>
	private void UpdateSessionNumber()
	{
		this._sessionNumber = PlayerPrefs.GetInt(SESSION_NUMBER, 0);
		this._sessionNumber++;
		PlayerPrefs.SetInt(SESSION_NUMBER, this._sessionNumber);
	}
	
	/// <summary>
	/// Adds the time since _appOpen to the stored span. For example, a stored 00:05:00 plus 2
	/// minutes of play is saved as 00:07:00. The value round-trips through TimeSpan.ToString and
	/// TimeSpan.Parse.
	/// </summary>
	private void UpdateSessionTimeSpan()
	{
		TimeSpan storedTimeSpan = TimeSpan.Parse(PlayerPrefs.GetString(LAST_LOGIN_TIME_SPAN, TimeSpan.Zero.ToString()));
		TimeSpan playTime = DateTime.Now - this._appOpen;
		TimeSpan sessionLength = playTime + storedTimeSpan;
		PlayerPrefs.SetString(LAST_LOGIN_TIME_SPAN, sessionLength.ToString());
	}
	
	/// <summary>
	/// Starts a new measuring window: the session start becomes now and the accumulated span
	/// becomes zero.
	/// </summary>
	private void ResetSessionTimes()
	{
		PlayerPrefs.SetString(LAST_LOGIN, DateTime.Now.ToString());
		PlayerPrefs.SetString(LAST_LOGIN_TIME_SPAN, TimeSpan.Zero.ToString());
	}
	
	/// <summary>
	/// Splitting on ';' reverses SaveWatchedCharacters. An empty stored string still yields a list
	/// with one empty entry.
	/// </summary>
	private void LoadWatchedCharacters()
	{
		this._charactersWatched = new List<string>();
		string concatenatedCharacters = PlayerPrefs.GetString(CHARACTERS_WATCHED, string.Empty);
	    string[] characters = concatenatedCharacters.Split(new char[] {';'});
		this._charactersWatched.AddRange(characters);
	}
	
	/// <summary>
	/// A character name that contains ';' would come back as several entries on the next load.
	/// </summary>
	private void SaveWatchedCharacters()
	{
		// Concatenates the character
        string concatenatedCharacters = string.Join(";", this._charactersWatched.ToArray());
		
		// Saves to playerprefs
		PlayerPrefs.SetString(CHARACTERS_WATCHED, concatenatedCharacters);
	}
	
	/// <summary>
	/// Each call counts one more video and saves the count. The current character is appended and
	/// saved only the first time it is seen.
	/// </summary>
	public void WatchedCharacter()
	{
		if (this._charactersWatched != null)
		{
			this._numberOfVideosWatched++;
			PlayerPrefs.SetInt(NUMBER_OF_VIDEOS_WATCHED, this._numberOfVideosWatched);
			
			if (!this._charactersWatched.Contains(this._currentCharacter))
			{
				Debug.Log("character " + this._currentCharacter + " added");
				this._charactersWatched.Add(this._currentCharacter);
				this.SaveWatchedCharacters();
			}
		}
	}
	
	
	/// <summary>
	/// The order matters here. The native class has to be bound before CalculateInstallDate queries
	/// it, and _appOpen has to be set before the session update measures play time from it.
	/// </summary>
	private void Init()
	{
        // The current Android activity is passed to the native init call.
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        this._analyticsManagerClass = new AndroidJavaClass("com.syvelix.playkids.analytics.AnalyticsManager");
        this._analyticsManagerClass.CallStatic("init", activity);
		
		this._numberOfVideosWatched = PlayerPrefs.GetInt(NUMBER_OF_VIDEOS_WATCHED, 0);
		
		this.LoadWatchedCharacters();
		
		CalculateInstallDate();

        // CalculateInstallDate has just written DAY_OF_INSTALL, so this reads the native install
        // date rather than the fallback of now.
        DateTime dt = DateTime.Parse(PlayerPrefs.GetString(DAY_OF_INSTALL, DateTime.Now.ToString()));
        TimeSpan span = DateTime.Now - dt;
		this._daysSinceInstall = span.Days;
		
		// Marks the start of play time for this launch, which UpdateSessionTimeSpan uses later.
		this._appOpen = DateTime.Now;
		
		this.UpdateSessionEventParameters();
	}

    /// <summary>
    /// The native call returns milliseconds since 1970-01-01, which are added to that epoch. A
    /// result of 0 gives 1970-01-01 itself.
    /// </summary>
    private void CalculateInstallDate() 
	{
        DateTime d = new DateTime(1970, 1, 1);

        float installDateMs = 0;
		installDateMs = this._analyticsManagerClass.CallStatic<float>("getInstallDate");

        d = d.AddMilliseconds(installDateMs);
        this._installDate = d;
        Debug.Log("[AnalyticsManager] Install date is: " + this._installDate.ToString());

        PlayerPrefs.SetString(DAY_OF_INSTALL, d.ToString());
    }
	
	// Common
	
	public void LogEvent(string eventId, int typeMask = TYPE_FLURRY)
	{
		// Sends only the event id and destination mask; with no mask given the event goes to the
		// TYPE_FLURRY bit alone.
		this._analyticsManagerClass.CallStatic("logEvent", new object[] { eventId,
	    																  typeMask });
	}
	
    /// <summary>
    /// Copies the parameters into a java.util.HashMap through raw JNI "put" calls, then passes id,
    /// map and mask to the native logEvent. Any exception, including one from a null parameters
    /// dictionary, is caught and logged as a warning, so it never reaches the caller.
    /// </summary>
    public void LogEvent(string eventId, Dictionary<string, string> parameters, int typeMask = TYPE_FLURRY, bool resetExtraProperties=true)
    {
        try 
        {
        using(AndroidJavaObject hashMap  = new AndroidJavaObject("java.util.HashMap"))
        {
            IntPtr methodID = AndroidJNIHelper.GetMethodID(hashMap.GetRawClass(), "put",
                "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");

            object[] args = new object[2];
            foreach (KeyValuePair<string, string> param in parameters)
            {
                // Null or empty keys and values become "EmptyKey" and "EmptyValue". If the
                // dictionary holds both an empty key and a literal "EmptyKey", the later put
                // overwrites the earlier one in the map.
                string v_KeyParameter = string.IsNullOrEmpty(param.Key) ? "EmptyKey" : param.Key;
                string v_ValueParameter = string.IsNullOrEmpty(param.Value) ? "EmptyValue" : param.Value;
                
                // Each Java string wrapper is disposed right after its put; the map keeps its own
                // reference to the string. The args array is reused for every pair.
                using (AndroidJavaObject k = new AndroidJavaObject("java.lang.String", v_KeyParameter))
                {
                    using (AndroidJavaObject v = new AndroidJavaObject("java.lang.String", v_ValueParameter))
                    {
                        args[0] = k;
                        args[1] = v;
                        AndroidJNI.CallObjectMethod(hashMap.GetRawObject(), methodID, AndroidJNIHelper.CreateJNIArgArray(args));
                    }
                }
            }

            this._analyticsManagerClass.CallStatic("logEvent", new object[] { eventId,
                                                                              hashMap,
                                                                              typeMask });
            }
        } 
        catch (Exception e) 
        {
            Debug.LogWarning("[AnalyticsManager] LogEvent exception: " + e.Message);
        }
    }

    /// <summary>
    /// Does nothing on platforms other than Android.
    /// </summary>
    public void LogFlurryTimedEvent(string eventId)
    {
        if (Application.platform == RuntimePlatform.Android)
       {
          this._analyticsManagerClass.CallStatic("logFlurryTimedEvent", new object[] { eventId });
        }
    }

    /// <summary>
    /// Builds the map the same way as LogEvent but passes keys and values as given and has no
    /// try/catch, so a JNI failure reaches the caller.
    /// </summary>
    public void LogFlurryTimedEvent(string eventId, Dictionary<string, string> parameters)
    {
        using (AndroidJavaObject hashMap = new AndroidJavaObject("java.util.HashMap"))
        {
            IntPtr methodID = AndroidJNIHelper.GetMethodID(hashMap.GetRawClass(), "put",
                "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");

            object[] args = new object[2];
            foreach (KeyValuePair<string, string> param in parameters)
            {
                using (AndroidJavaObject k = new AndroidJavaObject("java.lang.String", param.Key))
                {
                    using (AndroidJavaObject v = new AndroidJavaObject("java.lang.String", param.Value))
                    {
                        args[0] = k;
                        args[1] = v;
                        AndroidJNI.CallObjectMethod(hashMap.GetRawObject(), methodID, AndroidJNIHelper.CreateJNIArgArray(args));
                    }
                }
            }
            this._analyticsManagerClass.CallStatic("logFlurryTimedEvent", new object[] { eventId, hashMap });
        }
   }

    /// <summary>
    /// Does nothing on platforms other than Android.
    /// </summary>
    public void LogFlurryEndTimedEvent(string eventId)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            this._analyticsManagerClass.CallStatic("logFlurryEndTimedEvent", new object[] { eventId });
        }
    }
	
	/// <summary>
	/// Adds the play time since the last open or resume to the stored span.
	/// </summary>
	void OnDestroy()
	{
		this.UpdateSessionTimeSpan();
	}
	
	/// <summary>
	/// Pausing banks the elapsed play time. Resuming restarts the play clock first, so if the
	/// resume starts a new session the span counts from now.
	/// </summary>
	void OnApplicationPause(bool isPausing)
	{
		if (isPausing)
		{
			this.UpdateSessionTimeSpan();
		}
		else
		{
			this._appOpen = DateTime.Now;
			this.UpdateSessionEventParameters();
		}
	}

	public void SetPluginContentLocation(string countryCode)
	{
		this._analyticsManagerClass.CallStatic("setContentCountryCode", new object[] { countryCode });
	}

    public void SetPluginSubscriptionType(string subscriptionType)
    {
        this._analyticsManagerClass.CallStatic("setSubscriptionType", new object[] { subscriptionType });
    }
	
	/// <summary>
	/// The native side is told first, then the "World Started" event is sent at most once per
	/// process.
	/// </summary>
	public void SetWorldSceneStarted()
	{
		this._analyticsManagerClass.CallStatic("setWorldSceneStarted", new object[] {true});
		LogWorldStarted();
	}
	
	private static string _videoOrigin;
	public static string VideoOrigin 
	{
		get { return _videoOrigin; }
		set { _videoOrigin = value; }
	}
	
	/// <summary>
	/// The flag is static, so it persists for the whole process even if the component is replaced.
	/// </summary>
	private static bool _hasWorldStarted = false;
	private static void LogWorldStarted()
	{
		if (!_hasWorldStarted)
		{	
			_hasWorldStarted = true;
			Instance.LogEvent("World Started", AnalyticsManager.TYPE_FLURRY | AnalyticsManager.TYPE_KIWI);
		}
	}
	
	/// <summary>
	/// Builds one "key: value" line per pair; inserting at the current length appends to the end.
	/// </summary>
	private void PrintDictionary(Dictionary<string, string> parameters)
	{
		string params_string = String.Empty;
		
		foreach(KeyValuePair<string, string> param in parameters)
		{
			params_string = params_string.Insert(params_string.Length, param.Key + ": " + param.Value + "\n");
		}
		
		Debug.Log("[AnalyticsManager] Parameters:\n" + params_string);
	}
	
	private bool _nativePopupFlow = false;
	
	public bool NativePopupFlow 
	{
		get { return _nativePopupFlow; }
		set { _nativePopupFlow = value; }
	}
	
	private bool _isCarrierFlow = false;
	
	public bool IsCarrierFlow 
	{
		get { return _isCarrierFlow; }
		set { _isCarrierFlow = value; }
	}
	
	private bool _hasOptin = false;
	
	public bool HasOptin 
	{
		get { return _hasOptin; }
		set { _hasOptin = value; }
	}
	
	/* Subscription Events Start */
	
	public static Dictionary <string , string> BuildWonMinutesPopupEvent(string freeMinutesMode, int freeMinutes, int bonusPerInvite)
    {
	    // Each builder returns a new dictionary with fixed keys, so Add never meets a duplicate
	    // key. Numbers are converted with ToString.
	    Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("free_minutes_mode", freeMinutesMode);
    	parameters.Add("free_minutes", freeMinutes.ToString());
    	parameters.Add("bonus_for_each_invite", bonusPerInvite.ToString());
		return parameters;
    }
	
	public static Dictionary <string , string> BuildFreeMinutesOverEvent(string freeMinutesMode, int freeMinutes, int bonusPerInvite)
    {
	    Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("free_minutes_mode", freeMinutesMode);
    	parameters.Add("free_minutes", freeMinutes.ToString());
    	parameters.Add("bonus_for_each_invite", bonusPerInvite.ToString());
		return parameters;
    }

	public static Dictionary <string , string> BuildFacebookLoginEvent(string freeMinutesMode, int freeMinutes, int bonusPerInvite)
    {
	    Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("free_minutes_mode", freeMinutesMode);
    	parameters.Add("free_minutes", freeMinutes.ToString());
    	parameters.Add("bonus_for_each_invite", bonusPerInvite.ToString());
		return parameters;
    }

	/// <summary>
	/// This one matches the builders above plus an "invited_friends" count.
	/// </summary>
	public static Dictionary <string , string> BuildFacebookInviteEvent(int invitedFriends, string freeMinutesMode, int freeMinutes, int bonusPerInvite)
    {
	    Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("invited_friends", invitedFriends.ToString());
		parameters.Add("free_minutes_mode", freeMinutesMode);
    	parameters.Add("free_minutes", freeMinutes.ToString());
    	parameters.Add("bonus_for_each_invite", bonusPerInvite.ToString());
		return parameters;
    }
	
	/// <summary>
	/// Sends the popup type, SKU, trial flag and today's date as yyyy-MM-dd to three destinations.
	/// </summary>
	public void LogSubscribed(KiwiSubscription subscription)
	{
		Dictionary <string , string> parameters = new Dictionary<string, string>();
		parameters.Add("Popup Type", SubscriptionPopupType);
	    parameters.Add("SKU", subscription.sku);
	    parameters.Add("Trial", subscription.createdAsTrial.ToString());
	    parameters.Add("Subscription Date", System.DateTime.Now.ToString("yyyy-MM-dd"));
		
		// A SKU equal to the in-app purchase SKU is reported as "In-App"; any other SKU is
		// reported as "Subscribed".
		if (subscription.sku.Equals(KiwiManager.InAppPurchaseSku))
		{
			parameters.Add("Subscription Type", "In-App");
		}
		else
		{	
			parameters.Add("Subscription Type", "Subscribed");
		}
	    
		LogEvent("Subscribed", parameters, TYPE_FLURRY | TYPE_KIWI | TYPE_LOCALYTICS, false);
	}
	
	/// <summary>
	/// Sends only the SKU, and only to the TYPE_FLURRY bit.
	/// </summary>
	public void LogRestored(KiwiSubscription subscription)
	{
		Dictionary <string , string> parameters = new Dictionary<string, string>();
	    parameters.Add("SKU", subscription.sku);
		
	    LogEvent("Restore", parameters, TYPE_FLURRY, false);
	}
	
	/// <summary>
	/// The three step flags are sent as "True" or "False", and the event goes only to the
	/// TYPE_LOCALYTICS bit.
	/// </summary>
	public void LogCarrierClickToSubscribe(string sku, bool phoneStepComplete, bool pinStepSubmitted, bool pinStepComplete)
	{
		Dictionary <string , string> parameters = new Dictionary<string, string>();
		parameters.Add("Popup Type", SubscriptionPopupType);
	    parameters.Add("SKU", sku);
		parameters.Add("phone-step-complete", phoneStepComplete.ToString());
		parameters.Add("pin-step-submitted", pinStepSubmitted.ToString());
		parameters.Add("pin-step-complete", pinStepComplete.ToString());
	    LogEvent("Carrier Click to Subscribe", parameters, TYPE_LOCALYTICS, true);
	}
	
	/* Subscription Events End */
}
