/*
 * Turns scenario JSON text into a typed intermediate model, then into the event list, free-video
 * list and flags that Scenario reads. FromJson strips quotes around object strings, deserializes
 * with MiniJSON, and passes the top-level dictionary to FromDictionary. FromDictionary hands the
 * parameters and events sections to the nested Parameters and Events parsers. Event.FromDictionary
 * turns each action entry into an action name plus a copied context dictionary. The Build methods
 * and flag getters then read this model, applying their own defaults when parameters is null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Syvelix.BravaVo
{
    public class ScenarioKiwiJson
    {
        public Parameters parameters;
        public string countryId;
        public int id;
        public string name;
        public Events events;

        /// <summary>
        /// Non-null defaults mean even an unparsable document yields an object. Scenario.Validate
        /// then rejects it because id is 0 and name is empty.
        /// </summary>
        public ScenarioKiwiJson()
        {
            parameters = new Parameters();
            countryId = string.Empty;
            id = 0;
            name = string.Empty;
            events = new Events();
        }

        /// <summary>
        /// Removes the quote before every "{" and after every "}" anywhere in the text, so objects
        /// stored as string values become nested objects. Example: {"p":"{"a":1}"} becomes
        /// {"p":{"a":1}}. A string value that merely starts with { or ends with } is altered too.
        /// </summary>
        public static string StringedJsonToJson(string json)
        {
            string parsedString = json.Replace("\"{", "{");
            parsedString = parsedString.Replace("}\"", "}");

            return parsedString;
        } 

        public static ScenarioKiwiJson FromJson(string json)
        {
            // The as cast yields null when the top level is not a JSON object. FromDictionary then
            // logs this and returns the default instance.
            Dictionary<string, object> dictionariedData = MiniJSON.Json.Deserialize(StringedJsonToJson(json)) as Dictionary<string, object>;
            return FromDictionary(dictionariedData);
        }

        private static ScenarioKiwiJson FromDictionary(Dictionary<string, object> dictionariedData)
        {
            ScenarioKiwiJson kiwiJson = new ScenarioKiwiJson();

            if (dictionariedData != null)
            {
                // Read as a long and narrowed to int without a range check.
                kiwiJson.id = (int) DictionaryUtils.GetLong(dictionariedData, "id");
                kiwiJson.name = DictionaryUtils.GetString(dictionariedData, "name");
                kiwiJson.countryId = DictionaryUtils.GetString(dictionariedData, "countryId");

                if (dictionariedData.ContainsKey("parameters"))
                {
                    // A parameters value that is not an object casts to null, and
                    // Parameters.FromDictionary then returns all defaults.
                    Dictionary<string, object> dictionariedParameters = dictionariedData["parameters"] as Dictionary<string, object>;
                    kiwiJson.parameters = Parameters.FromDictionary(dictionariedParameters);
                }

                if (dictionariedData.ContainsKey("events"))
                {
                    // Same rule as parameters: a value that is not an object gives an Events with
                    // every list null, so BuildEventList returns an empty list.
                    Dictionary<string, object> dictionariedEvents = dictionariedData["events"] as Dictionary<string, object>;
                    kiwiJson.events = Events.FromDictionary(dictionariedEvents);
                }
            }

            else
            {
                Debug.Log("[scenarioKiwiJson] dictionariedData == null");
            }

            return kiwiJson;
        }

        /// <summary>
        /// Splits the comma-separated ids, trims each one and keeps empty pieces. Example: "a, b,,"
        /// yields "a", "b", "", "". A null id string gives an empty list, never null, which
        /// Scenario.Validate requires.
        /// </summary>
        public List<string> BuildFreeVideosList()
        {
            List<string> videos = new List<string>();
            if (parameters != null && parameters.allowed_videos_ids != null)
            {
                string[] videoSplit = parameters.allowed_videos_ids.Split(new string[] {","}, System.StringSplitOptions.None);
                foreach (string video in videoSplit)
                {
                    videos.Add(video.Trim());
                }
            }

            return videos;
        }

        /// <summary>
        /// Only the nine triggers listed here receive events. click_carrier_subscription and
        /// click_google_subscription are parsed but never turned into events. OpenOffline,
        /// ClickSettingsRestore and ClickGoPremium never get any.
        /// </summary>
        public List<ScenarioEvent> BuildEventList()
        {
            List<ScenarioEvent> scenarioEventList = new List<ScenarioEvent>();

            if (events != null)
            {
                Dictionary<ScenarioEvent.EventTrigger, List<Events.Event>> event_by_trigger = new Dictionary<ScenarioEvent.EventTrigger, List<Events.Event>>
                {
                    { ScenarioEvent.EventTrigger.Open, events.open},
                    { ScenarioEvent.EventTrigger.OpenExpired, events.open_expired},
                    { ScenarioEvent.EventTrigger.FirstOpen, events.open_first},
                    { ScenarioEvent.EventTrigger.ClickLockedVideo, events.click_locked_video},
                    { ScenarioEvent.EventTrigger.ClickLockedPuzzle, events.click_locked_puzzle},
                    { ScenarioEvent.EventTrigger.ClickLockedSkin, events.click_locked_skin},
                    { ScenarioEvent.EventTrigger.ClickShopCart, events.click_shop_cart},
                    { ScenarioEvent.EventTrigger.ClickSettingsSubscription, events.click_subscription_settings},
                    { ScenarioEvent.EventTrigger.Churned, events.churned}
                };

                foreach (KeyValuePair<ScenarioEvent.EventTrigger, List<Events.Event>> eventByTrigger in event_by_trigger)
                {
                    List<Events.Event> eventList = eventByTrigger.Value;
                    if (eventList != null)
                    {
                        foreach (Events.Event item in eventList)
                        {
                            // A null result from ScenarioAction.BuildAction drops the entry
                            // without logging.
                            ScenarioAction action = ScenarioAction.BuildAction(item.action, item.context);
                            if (action != null)
                            {
                                scenarioEventList.Add(new ScenarioEvent(action, eventByTrigger.Key));
                            }
                        }
                    }
                }
            }

            return scenarioEventList;
        }

        /// <summary>
        /// When parameters is null, getters written with &amp;&amp; return false and those written
        /// with || return true. FromDictionary never leaves parameters null, so this only matters
        /// if code assigns the public field.
        /// </summary>
        public bool IsUnifiedLoginDisabled()
        {
            return parameters != null && parameters.disable_unified_login;
        }

        public bool ShouldShowReferral()
        {
            return parameters == null || parameters.show_referral;
        }

        public bool ShouldHidePartyWagon()
        {
            // The null case returns true here, while a default Parameters holds false for
            // hide_party_wagon.
            return parameters == null || parameters.hide_party_wagon;
        }

        public bool IsTrialModeOn()
        {
            return parameters != null && parameters.trial_mode;
        }

        public bool AreNewSkinsLocked()
        {
            return parameters == null || parameters.lock_new_skins;
        }

        public float GetSamplingRate()
        {
            // Returns 0 when parameters is null. Parameters itself starts at -1, and
            // FromDictionary passes -1 as the fallback.
            if (parameters != null) return parameters.sampling_rate;
            else return 0;
        }

        public bool IsChristmasPromotion()
        {
            return parameters != null && parameters.christmas_promotion;
        }

        public bool IsAggressiveChurn()
        {
            return parameters != null && parameters.aggressive_churn;
        }

        public bool IsOrlandoPromotion()
        {
            return parameters != null && parameters.orlando_promotion;
        }

        public bool NeedToShowOrlandoPromotionParentalGate()
        {
            return parameters == null || parameters.orlando_promotion_parental_gate;
        }
    
        /// <summary>
        /// Defaults come from both the field initializers and the constructor. sampling_rate and
        /// lock_new_skins are set only by their initializers.
        /// </summary>
        public class Parameters
        {
            public string allowed_videos_ids;
            public bool show_subscribe_on_settings = true;
            public bool disable_unified_login;
            public int playground_wagon_index;
            public bool trial_mode;
            public float sampling_rate = -1;
            public bool lock_new_skins = true;
            public bool show_referral = true;
            public bool hide_party_wagon;
            public bool orlando_promotion;
            public bool christmas_promotion;
            public bool orlando_promotion_parental_gate = true;
            public bool aggressive_churn;

            public Parameters()
            {
                allowed_videos_ids = null;
                disable_unified_login = false;
                show_subscribe_on_settings = true;
                playground_wagon_index = 0;
                trial_mode = false;
                show_referral = true;
                hide_party_wagon = false;
                orlando_promotion = false;
                christmas_promotion = false;
                orlando_promotion_parental_gate = true;
                aggressive_churn = false;
            }

            /// <summary>
            /// A null dictionary returns the defaults untouched. Keys read with an explicit
            /// fallback (true, or -1 for sampling_rate) mirror the constructor defaults. The other
            /// keys rely on whatever DictionaryUtils returns without one.
            /// </summary>
            public static Parameters FromDictionary(Dictionary<string, object> dictionariedData)
            {
                Parameters parameters = new Parameters();

                if (dictionariedData != null)
                {
                    parameters.allowed_videos_ids = DictionaryUtils.GetString(dictionariedData, "allowed_videos_ids");
                    Debug.Log("[ScenarioKiwiJson] Parametes: " + parameters.allowed_videos_ids);
                    parameters.show_subscribe_on_settings = DictionaryUtils.GetBool(dictionariedData, "show_subscribe_on_settings");
                    // Narrowed from long to int with no range check.
                    parameters.playground_wagon_index = (int) DictionaryUtils.GetLong(dictionariedData, "playground_wagon_index");
                    parameters.trial_mode = DictionaryUtils.GetBool(dictionariedData, "trial_mode");
                    parameters.sampling_rate = (float) DictionaryUtils.GetDouble(dictionariedData, "sampling_rate", -1);
                    parameters.lock_new_skins = DictionaryUtils.GetBool(dictionariedData, "lock_new_skins", true);
                    parameters.disable_unified_login = DictionaryUtils.GetBool(dictionariedData, "disable_unified_login");
                    parameters.show_referral = DictionaryUtils.GetBool(dictionariedData, "show_referral", true);
                    parameters.hide_party_wagon = DictionaryUtils.GetBool(dictionariedData, "hide_party_wagon");
                    parameters.orlando_promotion = DictionaryUtils.GetBool(dictionariedData, "orlando_promotion");
                    parameters.christmas_promotion = DictionaryUtils.GetBool(dictionariedData, "christmas_promotion");
                    parameters.orlando_promotion_parental_gate = DictionaryUtils.GetBool(dictionariedData, "orlando_promotion_parental_gate", true);
                    parameters.aggressive_churn = DictionaryUtils.GetBool(dictionariedData, "aggressive_churn");
                }

                return parameters;
            }
        }

        /// <summary>
        /// Each list holds the events for one trigger key. A null list means the key was absent or
        /// its value was not an object.
        /// </summary>
        public class Events
        {
            public List <Event> open;
            public List <Event> open_expired;
            public List <Event> open_first;
            public List <Event> click_subscription_settings;
            public List <Event> click_locked_video;
            public List <Event> click_locked_puzzle;
            public List <Event> click_locked_skin;
            public List <Event> click_shop_cart;
            public List <Event> click_carrier_subscription;
            public List <Event> click_google_subscription;
            public List <Event> churned;

            /// <summary>
            /// The carrier and Google lists are not reset here, but as reference fields they start
            /// null anyway.
            /// </summary>
            public Events()
            {
                open = null;
                open_expired = null;
                open_first = null;
                click_subscription_settings = null;
                click_locked_video = null;
                click_locked_puzzle = null;
                click_locked_skin = null;
                click_shop_cart = null;
                churned = null;
            }

            public static Events FromDictionary(Dictionary<string, object> dictionariedData)
            {
                Events events = new Events();

                if (dictionariedData != null)
                {
                    // Reused across sections; each block reassigns it before reading it.
                    Dictionary<string, object> dictionariedEvents = null;

                    if (dictionariedData.ContainsKey("open"))
                    {
                        dictionariedEvents = dictionariedData["open"] as Dictionary<string, object>;
                        if (dictionariedEvents != null)
                        {
                            events.open = Event.FromDictionary(dictionariedEvents);
                        }
                    }

                    if (dictionariedData.ContainsKey("open_expired"))
                    {
                        dictionariedEvents = dictionariedData["open_expired"] as Dictionary<string, object>;
                        if (dictionariedEvents != null)
                        {
                            events.open_expired = Event.FromDictionary(dictionariedEvents);
                        } 
                    }

                    if (dictionariedData.ContainsKey("open_first"))
                    {
                        dictionariedEvents = dictionariedData["open_first"] as Dictionary<string, object>;
                        if (dictionariedEvents != null)
                        {
                            events.open_first = Event.FromDictionary(dictionariedEvents);
                        }
                    }

                    // Checked after open_first, so when both keys exist, the first_open section
                    // replaces open_first.
                    if (dictionariedData.ContainsKey("first_open"))
                    {
                        dictionariedEvents = dictionariedData["first_open"] as Dictionary<string, object>;
                        if (dictionariedEvents != null)
                        {
                            events.open_first = Event.FromDictionary(dictionariedEvents);
                        }
                    }

                    if (dictionariedData.ContainsKey("click_subscription_settings"))
                    {
                        dictionariedEvents = dictionariedData["click_subscription_settings"] as Dictionary<string, object>;
                        if (dictionariedEvents != null)
                        {
                            events.click_subscription_settings = Event.FromDictionary(dictionariedEvents);
                        }
                    }

                    if (dictionariedData.ContainsKey("click_locked_video"))
                    {
                        dictionariedEvents = dictionariedData["click_locked_video"] as Dictionary<string, object>;
                        if (dictionariedEvents != null)
                        {
                            events.click_locked_video = Event.FromDictionary(dictionariedEvents);
                        }
                    }

                    if (dictionariedData.ContainsKey("click_locked_puzzle"))
                    {
                        dictionariedEvents = dictionariedData["click_locked_puzzle"] as Dictionary<string, object>;
                        if (dictionariedEvents != null)
                        {
                            events.click_locked_puzzle = Event.FromDictionary(dictionariedEvents);
                        }
                    }

                    if (dictionariedData.ContainsKey("click_locked_skin"))
                    {
                        dictionariedEvents = dictionariedData["click_locked_skin"] as Dictionary<string, object>;
                        if (dictionariedEvents != null)
                        {
                            events.click_locked_skin = Event.FromDictionary(dictionariedEvents);
                        }
                    }

                    if (dictionariedData.ContainsKey("click_shop_cart"))
                    {
                        dictionariedEvents = dictionariedData["click_shop_cart"] as Dictionary<string, object>;
                        if (dictionariedEvents != null)
                        {
                            events.click_shop_cart = Event.FromDictionary(dictionariedEvents);
                        }
                    }

                    if (dictionariedData.ContainsKey("click_carrier_subscription"))
                    {
                        dictionariedEvents = dictionariedData["click_carrier_subscription"] as Dictionary<string, object>;
                        if (dictionariedEvents != null)
                        {
                            events.click_carrier_subscription = Event.FromDictionary(dictionariedEvents);
                        }
                    }

                    if (dictionariedData.ContainsKey("click_google_subscription"))
                    {
                        dictionariedEvents = dictionariedData["click_google_subscription"] as Dictionary<string, object>;
                        if (dictionariedEvents != null)
                        {
                            events.click_google_subscription = Event.FromDictionary(dictionariedEvents);
                        }
                    }

                    if (dictionariedData.ContainsKey("churned"))
                    {
                        dictionariedEvents = dictionariedData["churned"] as Dictionary<string, object>;
                        if (dictionariedEvents != null)
                        {
                            events.churned = Event.FromDictionary(dictionariedEvents);
                        }
                    }
                }

                return events;
            }

            public class Event
            {
                public string action;
                public Dictionary<string, object> context;

                public Event()
                {
                    action = null;
                    context = null;
                }

                /// <summary>
                /// Each key of the section becomes one Event, whose action is that key and whose
                /// context is a shallow copy of its value. Example: {"a":{"k":1}} gives one Event
                /// with action "a" and context {"k":1}.
                /// </summary>
                public static List<Event> FromDictionary(Dictionary<string, object> dictionariedData)
                {
                    List<Event> eventList = new List<Event>();

                    if (dictionariedData != null)
                    {
                        foreach (KeyValuePair<string, object> element in dictionariedData)
                        {
                            Event _event = new Event();

                            _event.action = element.Key;
                            // A value that is not an object makes context null, and the Keys loop
                            // below then throws NullReferenceException. Through
                            // Scenario.BuildFromJson, that marks the whole scenario invalid.
                            var context = element.Value as Dictionary<string, object>;
                            // A fresh dictionary means later changes to the context do not reach
                            // the parsed source, though the values themselves are shared.
                            _event.context = new Dictionary<string, object>();
                            foreach (var key in context.Keys)
                            {
                                _event.context[key] = context[key];
                            }

                            eventList.Add(_event);
                        }
                    }

                    return eventList;
                }
            }
        }
    }
}
