/*
 * Decides which content location and language the app uses, and serves localized strings for them.
 * Awake loads the supported locations into a dictionary keyed by code, guesses a location from the
 * device language and builds a first string map. The ResolveContentLocation coroutine then settles
 * the location, either from a saved country code or from the location resolver plugin. It also
 * picks the matching carrier billing entry and rebuilds the string map and localized audio. The
 * language is kept in PlayerPrefs and read back through CurrentLanguage, which drives both strings
 * and audio. ChangeLanguage swaps the translations and notifies registered listeners.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Syvelix.BravaVo;
using TalviRix;
using System;

using ArabicSupport;


public class LocationProvider : MonoBehaviour
{
    public SupportedLocations _supportedLocations;
    public SupportedCarrierBillingLocations _supportedCarrierBillingLocations;
    public LocalizationData _localizationData;
    public UIFont[] _fonts;
    public FontCharacters _charactersToPreload;

    private LocationData _currentContentLocation;
    private LocationCarrierData _currentCarrierBillingLocation;
    /// <summary>
    /// Set only when a country code has actually been applied, either by a resolver success or by
    /// loading the saved code.
    /// </summary>
    private bool _contentLocationInitialized = false;
    
    private const string ConnectionErrorCode = "ConnectionError";
    private const string CountryCodeKey = "CountryCodeKey";
    private const string CurrentLanguageKey = "CurrentLanguageKey";

    private const string GeoIpApi = "http://ad.example/api/1.0/services/geolocation";
    
    private static LocationProvider _instance;
    
    /// <summary>
    /// A HashSet, so registering the same listener twice still notifies it only once.
    /// </summary>
    private HashSet<ILanguageChangeListener> _languageChangeListeners = new HashSet<ILanguageChangeListener>();

    private Dictionary<string, LocationData> _locations = new Dictionary<string, LocationData>();
    
    /// <summary>
    /// Maps each term key to its text in the current language. It is refreshed by overwriting
    /// entries; keys are never removed.
    /// </summary>
    private Dictionary<string, string> _localizationMap = new Dictionary<string, string>();

    public string CurrentLanguage {
        get {
            if (CurrentContentLocation != null) {
                // A stored language wins. Without one, the current location's language is used,
                // and English if no location is set yet.
                return PlayerPrefs.GetString (LocationProvider.CurrentLanguageKey, _currentContentLocation.LocationLanguage);
            } else {
                return PlayerPrefs.GetString (LocationProvider.CurrentLanguageKey, Language.English.ToString());
            }
        }
        private set {
            // The steps run in order: the value is mapped through Language to a language name, its
            // abbreviation is stored in TalviRixSettings, BundleUpdater is asked to update, and
            // then the raw value that the getter returns is persisted.
            string language = Language.GetLanguage (Language.FromString (value));

            TalviRixSettings.language = TalviRixSettings.AbreviateLanguage (language);
            BundleUpdater.instance.TryToUpdate ();

            PlayerPrefs.SetString (LocationProvider.CurrentLanguageKey, value);
        }
    }

    public LocationData CurrentContentLocation {
        get {
            return _currentContentLocation;

        }

        private set {
            _currentContentLocation = value;
        }
    }

    public LocationCarrierData CurrentCarrierBillingLocation {
        get {
            return _currentCarrierBillingLocation;
        }
    }

    public LocationData DefaultLocation {
        get {
            // Requires a location coded "GLOBAL" in the SupportedLocations asset, because the
            // dictionary indexer throws otherwise.
            return _locations["GLOBAL"];
        }
    }

    public bool ContentLocationInitialized {
        get {
            return _contentLocationInitialized;
        }
    }

    public bool ContentLocationResolved {
        get {
            // True once SetContentLocation has saved a country code; nothing here ever clears that
            // key.
            return PlayerPrefs.HasKey(LocationProvider.CountryCodeKey);
        }
    }

    public string LocationCode
	{
		get { 
			return _currentContentLocation.LocationCode;
		}
	}



    public static LocationProvider Instance
    {
        get
        {
            // Falls back to searching the scene when accessed before Awake has assigned the
            // instance.
            if (_instance == null)
                _instance = FindObjectOfType(typeof(LocationProvider)) as LocationProvider;
            return _instance;
        }
    }
	
    void Awake()
    {
        _instance = this;

        foreach (var location in _supportedLocations.Locations)
        {
            // Entries with the same LocationCode overwrite earlier ones, so the last one in the
            // asset wins.
            _locations[location.LocationCode] = location; 
        }
        
        // Try to infere language locale based on Phone settings
        if (_currentContentLocation == null)
        {
            SystemLanguage deviceLanguage = Application.systemLanguage;

            // Each case needs its code in the SupportedLocations asset, since the indexer throws
            // for a missing key. Spanish maps to "MX", and any language not listed falls back to
            // "GLOBAL".
            switch(deviceLanguage)
            {
                case SystemLanguage.Portuguese: 
                    _currentContentLocation =  _locations["BR"];
                break;
                
                case SystemLanguage.English:
                    _currentContentLocation = _locations["US"];
                break;
                
                case SystemLanguage.Spanish:
                    _currentContentLocation = _locations["MX"];

                break;
                
                case SystemLanguage.French:
                    _currentContentLocation = _locations["FR"];
                break;
                
                case SystemLanguage.German:
                    _currentContentLocation = _locations["DE"];
                break;

                case SystemLanguage.Japanese:
                    _currentContentLocation = _locations["JP"];
                break;
                
                case SystemLanguage.Chinese: 
                case SystemLanguage.ChineseSimplified: 
                case SystemLanguage.ChineseTraditional:
                    _currentContentLocation = _locations["CN"];

                break;
                case SystemLanguage.Russian:
                    _currentContentLocation = _locations["RU"];

                break;
                case SystemLanguage.Korean:
                    _currentContentLocation = _locations["KR"];
                break;

                case SystemLanguage.Italian:
                   _currentContentLocation = _locations["IT"];
                break;
                    
                 case SystemLanguage.Dutch:
                    _currentContentLocation = _locations["NL"];
                    break;
                    
                case SystemLanguage.Thai:
                    _currentContentLocation = _locations["TH"];
                    break; 

                case SystemLanguage.Afrikaans:
                    _currentContentLocation = _locations["ZA"];
                    break; 
				default:	
				    _currentContentLocation = _locations["GLOBAL"];
				break;
            }
        }

        // Reads CurrentLanguage, so a language stored in an earlier session takes precedence over
        // the device guess.
        BuildLocalizationMap();

        
    }

    public IEnumerator ResolveContentLocation (Action noInternet, Action serverError) {
        // GetString returns an empty string when the key is absent, which selects the first-run
        // path; callers must run this method as a coroutine.
        if (PlayerPrefs.GetString (CountryCodeKey) == string.Empty) {
            if (!PlatformUtils.IsConnected ()) {
                // noInternet fires once, and connectivity is then polled every 2 seconds until the
                // device is back online.
                noInternet.Fire ();
                while (!PlatformUtils.IsConnected ()) {
                    yield return new WaitForSeconds (2f);
                }
            }
            
            ILocationResolverPlugin locationResolver = LocationResolverPluginFactory.Create ();

            // Set by either callback. The loop below yields one frame at a time until the plugin
            // answers, and is skipped entirely when a callback has already run synchronously, as
            // the editor resolver's does.
            bool finish = false;

            locationResolver.RetrieveLocationCode (new Action<string> ((string countryCode) => {
                SetContentLocation (countryCode);
                SetCarrierBillingLocation (countryCode);
                _contentLocationInitialized = true;
                finish = true;
            }), new Action<string> ((string error) => {
                // On error the location guessed in Awake stays in place and
                // _contentLocationInitialized stays false, but the steps after the wait still run
                // with that location.
                serverError.Fire ();
                finish = true;
            }));

            while (!finish) {
                yield return null;
            }

			PreloadFont(_charactersToPreload, _currentContentLocation.LocationLanguage);
        } else {
            // Saved path: the language is not set here, so the string map keeps using the stored
            // language.
            _currentContentLocation = GetContentCountryFromPlayerPrefs ();
            SetCarrierBillingLocation (_currentContentLocation.LocationCode);
            _contentLocationInitialized = true;
			PreloadFont(_charactersToPreload, _currentContentLocation.LocationLanguage);

            yield return null;
        }

        // Matches the carrier entry to the final content location. When several entries match, the
        // last one wins; with no match, the earlier value is kept.
        foreach (var carrierData in _supportedCarrierBillingLocations.Locations) {
            if(String.Equals(carrierData.LocationCode, _currentContentLocation.LocationCode)) {
                _currentCarrierBillingLocation = carrierData;
            }
        }

        CrashlyticsPlugin.SetString ("Country", _currentContentLocation.LocationCode.ToString ());
		AnalyticsManager.Instance.SetPluginContentLocation(_currentContentLocation.LocationCode);

        // Rebuilt because the location or the stored language may have changed since Awake.
        BuildLocalizationMap ();

        AudioManager.Instance.LoadLocalizedAudio ();
    }

	void PreloadFont(FontCharacters charactersToPreload, string locationLanguage)
	{
		// Each call creates a new preloader object as a child of this one.
		var fontPreloader = FontPreloader.Create(charactersToPreload);
		fontPreloader.transform.SetParent(gameObject.transform);
		fontPreloader.PreloadFont(locationLanguage, _fonts);
	}

    public void SetContentLocation(string countryCode) {
        // Upper-cased before lookup, so "br" becomes "BR". An unknown code such as "XX" resolves
        // to GLOBAL, and "GLOBAL", not "XX", is what gets saved.
        string lookupId = countryCode.ToUpper ();

        _currentContentLocation = GetContentCountryByCountryCode(lookupId);
        // Storing the location's language replaces any language chosen earlier through
        // ChangeLanguage.
        CurrentLanguage = _currentContentLocation.LocationLanguage;

        PlayerPrefs.SetString(CountryCodeKey, _currentContentLocation.LocationCode);
        PlayerPrefs.Save ();
        Debug.Log("ContentLocation: " + lookupId);
    }
    
    public void SetCarrierBillingLocation(string countryCode)
    {
        string lookupId = countryCode.ToUpper();

        // Without a match the previous carrier location is kept, so it can remain null.
        foreach (var carrierData in _supportedCarrierBillingLocations.Locations) {
            if(String.Equals(carrierData.LocationCode, lookupId)) {
                _currentCarrierBillingLocation = carrierData;
            }
        }
    }

    private LocationData GetContentCountryByCountryCode (string contentCode) {
        LocationData location = null;
        try {
            // The dictionary indexer throws KeyNotFoundException for an unknown code, and the
            // catch turns that into the GLOBAL location.
            location =  _locations[contentCode];
        } catch (Exception e) {
            Debug.Log("Error: wrong country code. " + e.Message);
            location = _locations["GLOBAL"];
        }

        return location;
    }

    public LocationData GetContentCountryFromPlayerPrefs () {
        // Defaults to "GLOBAL" when no code has ever been saved.
        string contentCode = PlayerPrefs.GetString (CountryCodeKey, "GLOBAL");
        return GetContentCountryByCountryCode (contentCode);
    }

    // Current language is also the language used fro audios
    public string GetAudioLanguage()
    {
        return CurrentLanguage;
    }
    
    // Build a hash map with all localization terms available and the translation for that specific language
    // Important to call this whenever the Content Locale or Language change
    private void BuildLocalizationMap()
    {
        string language = GetAudioLanguage();
        
        // The language's position in SupportedLanguages is also its column in each entry's Value
        // list; for example, with languages [en, pt], pt reads Value[1].
        int languageIndex = _localizationData.SupportedLanguages.IndexOf(language);
        if (languageIndex >= 0)
        {
            // Add all terms and its respective translation to this specific language
            foreach (LocalizationEntry entry in _localizationData.Data)
            {
                _localizationMap[entry.Key] = entry.Value[languageIndex];
            }
        }
        else
        {
            // An unsupported language leaves the map unchanged, which means it stays empty if this
            // is the first build.
            Debug.LogError("Invalid language: " + language);
        }
    }

    public bool StringKeyExists(string key)
    {
        return _localizationMap.ContainsKey (key);
    }

    public string GetString(string key, string defaultKey) {
        // Falls back to defaultKey; if that key is missing too, GetString's not-found text is
        // returned.
        if (StringKeyExists(key)) {
            return GetString (key);
        }

        return GetString (defaultKey);
    }
    
    // Get some translation from translation array
    public string GetString(string key)
    {
        try
        {        
            string value = _localizationMap[key];
            // Turns the two-character sequence backslash-n stored in the data into a real line
            // break.
            value = value.Replace("\\n", "\n");
            
            return value;
        } catch(Exception e)
        {
            Debug.LogError("Localization entry: " + key + " error - " + e.Message);
            // A missing key logs an error and returns readable placeholder text instead of
            // throwing.
            return "Localization entry: " + key + " Not Found";
        }
    }

    public string GetStringOrReturnTheKey(string key)
    {
        try
        {        
            string value = _localizationMap[key];
            value = value.Replace("\\n", "\n");
            
            return value;
        } catch(Exception)
        {
            // Silent fallback: a missing key is returned unchanged and nothing is logged.
            return key;
        }
    }

    public void RegisterLanguageChangeListener(ILanguageChangeListener listener)
    {
        _languageChangeListeners.Add(listener);
    }

    public void UnregisterLanguageChangeListener(ILanguageChangeListener listener)
    {
        _languageChangeListeners.Remove(listener);
    }

    public void ChangeLanguage(string language)
    {
        int index = _localizationData.SupportedLanguages.IndexOf(language);
        
        if (index >= 0)
        {
            // Audio is reloaded after CurrentLanguage is stored, because GetAudioLanguage reads
            // CurrentLanguage.
            CurrentLanguage = language;

            AudioManager.Instance.LoadLocalizedAudio();

            // Set all terms to the new translation
            foreach (LocalizationEntry entry in _localizationData.Data)
            {
                _localizationMap[entry.Key] = entry.Value[index];
            }
        }
        else
        {
            Debug.LogError("Invalid language: " + language);
        }

        // Listeners are notified even when the language was rejected above.
        foreach (ILanguageChangeListener listener in _languageChangeListeners)
        {
            listener.LanguageChanged();
        }
    }

    public CarrierSubscriptionData GetCarrierSubscriptionDataBySku(string sku)
    {
        // Searches every carrier location, not only the current one, and returns the first entry
        // whose Sku equals the argument, or null if none does.
        foreach (var carrierData in _supportedCarrierBillingLocations.Locations) {
            foreach (var carrierSubsData in carrierData.SupportedCarrierData) {
                if(carrierSubsData.Sku.Equals(sku)) {
                    return carrierSubsData;
                }
            }
        }
        return null;
    }


	public bool IsNorthLatam()
	{
		// Case-sensitive comparisons against the current content location's code, so a location
		// such as "GLOBAL" matches none of them.
		return IsCountry("CO") || IsCountry("GT") || IsCountry("NI") || IsCountry("HN") || IsCountry("SV") || 
			   IsCountry("CR") || IsCountry("PE") || IsCountry("EC") || IsCountry("DO") || IsCountry("PA");
	}

	public bool IsSouthCone()
	{
		return IsCountry("AR") || IsCountry("CL") || IsCountry("UY") || IsCountry("PY");
	}

    public string FixArabicString(string text)
    {
        bool preserverPunctuation = true;
        bool preserveNewlines = true;
        
        return ArabicFixer.Fix(text, preserverPunctuation, preserveNewlines);
    }

    public bool IsCountry(string countryCode)
    {
        // string.Equals compares ordinally and is case-sensitive, so "br" does not match "BR".
        return CurrentContentLocation.LocationCode.Equals(countryCode);
    }
}
