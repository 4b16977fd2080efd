/*
 * Holds the active scenario configuration. The constructor parses the current JSON through
 * ScenarioKiwiJson, falls back to the embedded JSON, and finally to a built-in default with two
 * subscription events. Scenario exposes the parsed flags, the free-video list and the event list.
 * Callers pick events by trigger with GetEvents and may drop them with RemoveEvent. ScenarioEvent
 * pairs a trigger with a ScenarioAction, and its Fire method logs the trigger to analytics before
 * running the action.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Syvelix.BravaVo
{
    public class Scenario
    {
        private int _id;
        private string _name;
        private string _version;
        private string _language;
        private int _playgroundWagonIndex;
        private List<string> _freeVideos;
        private bool _showSubscriptionItemOnSettings;
        /// <summary>
        /// Filled by BuildFromJson or SetDefaultScenario. GetEvents enumerates it without a null
        /// check.
        /// </summary>
        public List<ScenarioEvent> _eventList;
        private bool _isValid;
        private bool _embedded;
        private bool _trialMode;
        /// <summary>
        /// This field and the next two start as true, as does the parental-gate flag below. A parse
        /// that throws before reaching the flag assignments therefore still reports them as on.
        /// </summary>
        private bool _lockNewSkins = true;
        private bool _isUnifiedLoginDisabled = true;
        private bool _shouldShowReferral = true;
        private bool _shouldHideOtherAppsWagon;
        private bool _orlandoPromotion;
        private bool _needToShowOrlandoPromotionParentalGate = true;
        private bool _christmasPromotion;
        private bool _isAggressiveChurn;

        /// <summary>
        /// Outcomes: valid current JSON gives IsValid true and IsEmbedded false. Invalid current
        /// JSON with valid embedded JSON makes both true. If neither is valid, IsValid stays false
        /// and the default scenario is loaded. Null or empty JSON counts as invalid.
        /// </summary>
        public Scenario(string embeddedJson, string currentJson)
        {
            BuildFromJson(currentJson);
            if (!_isValid)
            {
                BuildFromJson(embeddedJson);

                if (_isValid)
                {
                    _embedded = true;
                    Debug.LogWarning("[Scenario] Using embedded scenario! (" + _id + ")");
                }
                else
                {
                    // SetDefaultScenario assigns only id, name, version, events and free videos.
                    // The boolean flags keep whatever the last BuildFromJson attempt wrote, or
                    // their initial values.
                    SetDefaultScenario();
                    Debug.LogWarning("[Scenario] Using default scenario!");
                }
            }
        }

        public int Id { get { return _id; } }
        public string Name { get { return _name; } }
        public string Version { get { return _version; } }
        public bool IsValid { get { return _isValid; } }
        public bool IsEmbedded { get { return _embedded; } }
        public bool TrialMode { get { return _trialMode; } }
        public bool LockNewSkins { get { return _lockNewSkins; } }
        public bool IsUnifiedLoginDisabled { get { return _isUnifiedLoginDisabled; } }
        public bool ShouldShowReferral { get { return _shouldShowReferral; } }
        public bool ShouldHideOtherAppsWagon { get { return _shouldHideOtherAppsWagon; } }
        public bool IsOrlandoPromotion { get { return _orlandoPromotion; } }
        public bool IsChristmasPromotion { get { return _christmasPromotion; } }
        public bool NeedToShowOrlandoPromotionParentalGate { get { return _needToShowOrlandoPromotionParentalGate; } }
        public bool IsAggressiveChurn { get { return _isAggressiveChurn; } }

        /// <summary>
        /// Returns a new list on each call, in _eventList order. Removing events from the scenario
        /// while iterating the result therefore does not disturb that iteration.
        /// </summary>
        public List<ScenarioEvent> GetEvents(ScenarioEvent.EventTrigger trigger)
        {
            List<ScenarioEvent> eventList = new List<ScenarioEvent>();
            foreach (ScenarioEvent item in _eventList)
            {
                if (item.Trigger == trigger)
                {
                    eventList.Add(item);
                }
            }

            return eventList;
        }

        public void RemoveEvent(ScenarioEvent scenarioEvent)
        {
            // List.Remove drops only the first matching entry. ScenarioEvent does not override
            // Equals, so matching is by reference.
            _eventList.Remove(scenarioEvent);
        }

        private void SetDefaultScenario()
        {
            _id = 0;
            _name = "default";
            _version = "0.0.1";
            _eventList = new List<ScenarioEvent>();
            // Both default events share this one dictionary instance.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param["product_sku"] = "com.syvelix.bravavo.1";
            _eventList.Add(new ScenarioEvent(
                               new SubscriptionAction(param, string.Empty, false),
                               ScenarioEvent.EventTrigger.ClickSettingsSubscription
                           ));

            _eventList.Add(new ScenarioEvent(
                               new SubscriptionAction(param, string.Empty, false),
                               ScenarioEvent.EventTrigger.ClickLockedVideo
                           ));

            _freeVideos = new List<string>();
        }

        /// <summary>
        /// Overwrites fields in order. An exception partway through keeps the fields already
        /// written by this call and earlier values for the rest, with _isValid forced to false.
        /// </summary>
        private void BuildFromJson(string json)
        {
            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    ScenarioKiwiJson kiwiJson = ScenarioKiwiJson.FromJson(json);
                    _id = kiwiJson.id;
                    _name = kiwiJson.name;
                    _eventList = kiwiJson.BuildEventList();
                    _freeVideos = kiwiJson.BuildFreeVideosList();
                    // Validate reads only _id, _name, _eventList and _freeVideos, all assigned
                    // just above. Running it earlier would check stale values.
                    _isValid = Validate();
                    _trialMode = kiwiJson.IsTrialModeOn();
                    _lockNewSkins = kiwiJson.AreNewSkinsLocked();
                    _isUnifiedLoginDisabled = kiwiJson.IsUnifiedLoginDisabled();
                    _shouldShowReferral = kiwiJson.ShouldShowReferral();
                    _shouldHideOtherAppsWagon = kiwiJson.ShouldHidePartyWagon();
                    _orlandoPromotion = kiwiJson.IsOrlandoPromotion();
                    _needToShowOrlandoPromotionParentalGate = kiwiJson.NeedToShowOrlandoPromotionParentalGate();
                    _christmasPromotion = kiwiJson.IsChristmasPromotion();
                    _isAggressiveChurn = kiwiJson.IsAggressiveChurn();
                }

                catch (System.Exception e)
                {
                    _isValid = false;
                    Debug.LogWarning("[Scenario] Wrong json scenario: " + e.Message);
                }
            }
            else
            {
                _isValid = false;
            }
        }

        public List<string> GetFreeVideos()
        {
            // Returns the internal list, not a copy, so a caller's changes also change what
            // IsVideoFree accepts.
            return _freeVideos;
        }

        public bool IsVideoFree(string videoId)
        {
            // Trial mode makes every video free without consulting the list.
            if (_trialMode)
            {
                return true;
            }

            foreach (string freeVideoId in _freeVideos)
            {
                // string.Equals(string, string) compares ordinally and is case-sensitive, so "Abc"
                // does not match "abc".
                if (string.Equals(freeVideoId, videoId))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Every check runs even after one fails, so each problem is logged. Example: id 5, name
        /// "x", all actions valid but only ClickLockedVideo events, and an empty free-video list.
        /// The result stays true until the missing settings trigger makes it false.
        /// </summary>
        private bool Validate()
        {
            bool result = true;

            if (_id <= 0)
            {
                result = false;
                Debug.LogWarning("[Scenario] Scenario Error: Invalid Id");
            }

            if (string.IsNullOrEmpty(_name))
            {
                result = false;
                Debug.LogWarning("[Scenario] Scenario Error: Invalid Name");
            }

            if (_eventList != null)
            {
                bool foundLockClick = false;
                bool foundSettingsClick = false;

                foreach (ScenarioEvent item in _eventList)
                {
                    // A single invalid action makes the whole scenario invalid.
                    result &= item.Action.IsValid();
                    foundLockClick |= (item.Trigger == ScenarioEvent.EventTrigger.ClickLockedVideo);
                    foundSettingsClick |= (item.Trigger == ScenarioEvent.EventTrigger.ClickSettingsSubscription);
                }

                if (!result)
                {
                    Debug.LogWarning("[Scenario] Scenario Error: Wrong events");
                }

                if (!foundLockClick)
                {
                    Debug.LogWarning("[Scenario] Scenario Error: no clickOnLocked action");
                }

                if (!foundSettingsClick)
                {
                    Debug.LogWarning("[Scenario] Scenario Error: no clickOnSettingsSubscription action");
                }

                // Both triggers are required; they are the same two the default scenario supplies.
                result &= foundLockClick && foundSettingsClick;
            }
            else
            {
                result = false;
                Debug.LogWarning("[Scenario] Scenario Error: no events");
            }

            if (_freeVideos == null)
            {
                result = false;
                Debug.LogWarning("[Scenario] Scenario Error: invalid free videos");
            }

            return result;
        }
    }

    public class ScenarioEvent
    {
        /// <summary>
        /// The numeric values index _triggers in GetTriggerString, so the members must stay in the
        /// same order as that array.
        /// </summary>
        public enum EventTrigger
        {
            FirstOpen = 0,
            Open,
            OpenExpired,
            OpenOffline,
            ClickLockedVideo,
            ClickSettingsSubscription,
            ClickLockedPuzzle,
            ClickLockedSkin,
            ClickShopCart,
            ClickSettingsRestore,
            ClickGoPremium,
            Churned
        }

        private EventTrigger _trigger;
        private ScenarioAction _action;

        public ScenarioEvent(ScenarioAction action, EventTrigger trigger)
        {
            _trigger = trigger;
            _action = action;
        }

        /// <summary>
        /// Entry i is the string for the enum member with value i, with 12 entries for 12 members.
        /// Example: ClickLockedVideo is 4, giving "click_locked_video".
        /// </summary>
        public static string[] _triggers = new string[]
        {
            "first_open",
            "open",
            "open_expired",
            "open_offline",
            "click_locked_video",
            "click_subscription_settings",
            "click_locked_puzzle",
            "click_locked_skin",
            "click_shop_cart",
            "click_settings_restore",
            "click_go_premium",
            "churned"
        };

        /// <summary>
        /// Returns the shared static array itself, so a change made through one instance is seen by
        /// all.
        /// </summary>
        public string[] Triggers { get { return _triggers; } }
        public EventTrigger Trigger { get { return _trigger; } }
        public ScenarioAction Action { get { return _action; } }

        public bool Fire()
        {
            if (_action != null)
            {
                // Logs the enum member name, such as "ClickLockedVideo", not the snake_case string
                // from _triggers.
                AnalyticsManager.Instance.LogEvent(_trigger.ToString(), 1);

                return _action.Execute();
            }

            // With no action, nothing is logged and false is returned.
            return false;
        }

        public static string GetTriggerString(EventTrigger trigger)
        {
            // No bounds check: a trigger value outside 0 to 11 throws IndexOutOfRangeException.
            return _triggers[(int)trigger];
        }
    }
}
