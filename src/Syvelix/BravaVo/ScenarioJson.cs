/*
 * Turns a scenario JSON string into typed objects. MiniJSON produces nested dictionaries, and each
 * nested class reads its own part through a FromDictionary that starts from defaults and fills in
 * only what is present. ApplicationParameters holds the app switches, ScenarioEvents holds the
 * action entries for each trigger, and the top-level object adds the id, name and country. The
 * build methods then turn these into a list of free video ids and a list of ScenarioEvent objects.
 * The accessors return fixed fallbacks when no parameters are set.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Syvelix.BravaVo
{
	public class ScenarioJson
	{
		/// <summary>
		/// The field initializers are the defaults that stay in place when the scenario has no
		/// parameters object.
		/// </summary>
		public class ApplicationParameters {
			public bool show_subscribe_on_settings = true;
			public float sampling_rate = -1.0f;
			public bool lock_new_skins = true;
			public string allowed_videos_ids = null;
			public string content_tree_version = null;
			public string content_tree_url = null;
			public bool disable_unified_login = false;
			public int playground_wagon_index = 0;
			public bool trial_mode = false;
			public bool show_referral = true;

			/// <summary>
			/// Missing keys take the defaults passed to DictionaryUtils, which can differ from the
			/// initializers. show_subscribe_on_settings starts true but reads false when the key is
			/// absent from a present object.
			/// </summary>
			public static ApplicationParameters FromDictionary(Dictionary<string, object> dictionariedData) {
				ApplicationParameters json = new ApplicationParameters();
				if(dictionariedData != null) {
					json.allowed_videos_ids = DictionaryUtils.GetString(dictionariedData, "allowed_videos_ids");
					json.show_subscribe_on_settings = DictionaryUtils.GetBool(dictionariedData, "show_subscribe_on_settings", false);
					// Numbers come back as long or double and are narrowed by casts to int and
					// float.
					json.playground_wagon_index = (int) DictionaryUtils.GetLong(dictionariedData, "playground_wagon_index");

					json.trial_mode = DictionaryUtils.GetBool(dictionariedData, "trial_mode", false);
					json.sampling_rate = (float)DictionaryUtils.GetDouble(dictionariedData, "sampling_rate", -1.0);
					json.lock_new_skins = DictionaryUtils.GetBool(dictionariedData, "lock_new_skins", true);

					json.content_tree_version = DictionaryUtils.GetString(dictionariedData, "content_tree_version");
					json.content_tree_url = DictionaryUtils.GetString(dictionariedData, "content_tree_url");
					json.disable_unified_login = DictionaryUtils.GetBool(dictionariedData, "disable_unified_login", false);
					json.show_referral = DictionaryUtils.GetBool(dictionariedData, "show_referral", true);
				}
				return json;
			}
		}

		public class ScenarioEvents {
			/// <summary>
			/// One configured step: an action name and its free-form context, which are later
			/// handed to ScenarioAction.BuildAction.
			/// </summary>
			public class Event {
				public string action = null;
				public Dictionary<string, object> context = null;

				/// <summary>
				/// The context entries are copied one by one into a new dictionary, so the event
				/// does not share the parsed one.
				/// </summary>
				public static Event FromDictionary(Dictionary<string, object> dictionariedData) {
					Event json = new Event();
					if(dictionariedData != null) {
						json.action = DictionaryUtils.GetString(dictionariedData, "action");
						if(dictionariedData.ContainsKey("context")) {
							Dictionary<string, object> data = dictionariedData["context"] as Dictionary<string, object>;
							json.context = new Dictionary<string, object>();
							foreach(string key in data.Keys) {
								json.context[key] = data[key];
							}
						}
					}
					return json;
				}
			}

			/// <summary>
			/// Each trigger has one array. A field stays null when its key is missing or does not
			/// hold a list, and BuildEventList skips such fields.
			/// </summary>
			public Event[] open = null;
			public Event[] open_expired = null;
			public Event[] open_first = null;
			public Event[] click_subscription_settings = null;
			public Event[] click_locked_video = null;
			public Event[] click_locked_puzzle = null;
			public Event[] click_locked_skin = null;
			public Event[] click_shop_cart = null;

			/// <summary>
			/// Every trigger key is read the same way. A list becomes an array with one Event per
			/// element. An element that is not a dictionary becomes an Event with a null action and
			/// null context.
			/// </summary>
			public static ScenarioEvents FromDictionary(Dictionary<string, object> dictionariedData) {
				ScenarioEvents json = new ScenarioEvents();
				if(dictionariedData != null) {
					List<object> events = null;
					if(dictionariedData.ContainsKey("open")) {
						events = dictionariedData["open"] as List<object>;
						if(events != null) {
							Event[] eventList = new Event[events.Count];
							for(int i=0; i < eventList.Length; i++) eventList[i] = Event.FromDictionary(events[i] as Dictionary<string, object>);
							json.open = eventList;
						}
					}

					if(dictionariedData.ContainsKey("open_expired")) {
						events = dictionariedData["open_expired"] as List<object>;
						if(events != null) {
							Event[] eventList = new Event[events.Count];
							for(int i=0; i < eventList.Length; i++) eventList[i] = Event.FromDictionary(events[i] as Dictionary<string, object>);
							json.open_expired = eventList;
						}
					}

					if(dictionariedData.ContainsKey("open_first")) {
						events = dictionariedData["open_first"] as List<object>;
						if(events != null) {
							Event[] eventList = new Event[events.Count];
							for(int i=0; i < eventList.Length; i++) eventList[i] = Event.FromDictionary(events[i] as Dictionary<string, object>);
							json.open_first = eventList;
						}
					}

					// first_open fills the same field as open_first and is read later, so the
					// first_open list is kept when both keys are present.
					if(dictionariedData.ContainsKey("first_open")) {
						events = dictionariedData["first_open"] as List<object>;
						if(events != null) {
							Event[] eventList = new Event[events.Count];
							for(int i=0; i < eventList.Length; i++) eventList[i] = Event.FromDictionary(events[i] as Dictionary<string, object>);
							json.open_first = eventList;
						}
					}

					if(dictionariedData.ContainsKey("click_subscription_settings")) {
						events = dictionariedData["click_subscription_settings"] as List<object>;
						if(events != null) {
							Event[] eventList = new Event[events.Count];
							for(int i=0; i < eventList.Length; i++) eventList[i] = Event.FromDictionary(events[i] as Dictionary<string, object>);
							json.click_subscription_settings = eventList;
						}
					}

					if(dictionariedData.ContainsKey("click_locked_video")) {
						events = dictionariedData["click_locked_video"] as List<object>;
						if(events != null) {
							Event[] eventList = new Event[events.Count];
							for(int i=0; i < eventList.Length; i++) eventList[i] = Event.FromDictionary(events[i] as Dictionary<string, object>);
							json.click_locked_video = eventList;
						}
					}

					if(dictionariedData.ContainsKey("click_locked_puzzle")) {
						events = dictionariedData["click_locked_puzzle"] as List<object>;
						if(events != null) {
							Event[] eventList = new Event[events.Count];
							for(int i=0; i < eventList.Length; i++) eventList[i] = Event.FromDictionary(events[i] as Dictionary<string, object>);
							json.click_locked_puzzle = eventList;
						}
					}

					if(dictionariedData.ContainsKey("click_locked_skin")) {
						events = dictionariedData["click_locked_skin"] as List<object>;
						if(events != null) {
							Event[] eventList = new Event[events.Count];
							for(int i=0; i < eventList.Length; i++) eventList[i] = Event.FromDictionary(events[i] as Dictionary<string, object>);
							json.click_locked_skin = eventList;
						}
					}

					if(dictionariedData.ContainsKey("click_shop_cart")) {
						events = dictionariedData["click_shop_cart"] as List<object>;
						if(events != null) {
							Event[] eventList = new Event[events.Count];
							for(int i=0; i < eventList.Length; i++) eventList[i] = Event.FromDictionary(events[i] as Dictionary<string, object>);
							json.click_shop_cart = eventList;
						}
					}
				}
				return json;
			}
		}

		public ApplicationParameters applicationParameters;
		public string countryId;
		public int id;
		public string name;
		public ScenarioEvents scenarioEvents;

		/// <summary>
		/// Starts with empty strings and empty nested objects, so a partial or failed parse still
		/// gives usable values.
		/// </summary>
		public ScenarioJson () {
			applicationParameters = new ApplicationParameters();
			countryId = string.Empty;
			id = 0;
			name = string.Empty;
			scenarioEvents = new ScenarioEvents();
		}
		
		/// <summary>
		/// Logs the whole input, then parses it. Anything other than a JSON object at the top
		/// leaves data null, and a default ScenarioJson is returned.
		/// </summary>
		public static ScenarioJson FromJson(string json) {
			Debug.Log("json: " + json);			
			Dictionary<string, object> data = MiniJSON.Json.Deserialize(json) as Dictionary <string,object>;
			return FromDictionary(data);
		}

		public static ScenarioJson FromDictionary(Dictionary<string, object> dictionariedData) {
			ScenarioJson json = new ScenarioJson();
			if(dictionariedData != null) {
				json.id = (int)DictionaryUtils.GetLong(dictionariedData, "id");
				json.name = DictionaryUtils.GetString(dictionariedData, "name");
				json.countryId = DictionaryUtils.GetString(dictionariedData, "countryId");

				// A value that is not an object gives the nested FromDictionary a null, which
				// produces default parameters.
				if(dictionariedData.ContainsKey("applicationParameters")) {
					Dictionary<string, object> d = (dictionariedData["applicationParameters"]) as Dictionary<string, object>;
					json.applicationParameters = ApplicationParameters.FromDictionary(d);
				}

				if(dictionariedData.ContainsKey("scenarioEvents")) {
					Dictionary<string, object> d = (dictionariedData["scenarioEvents"]) as Dictionary<string, object>;
					json.scenarioEvents = ScenarioEvents.FromDictionary(d);
				}
			}
			return json;
		}

		public List<string> BuildFreeVideosList() {
			List<string> videos = new List<string>();
			// Splits on commas, keeps empty entries and trims each one: "a, b,,c" gives a, b, an
			// empty id and c. A null ids string gives an empty list.
			if(applicationParameters != null && applicationParameters.allowed_videos_ids != null) {
				string ids = applicationParameters.allowed_videos_ids;
				string[] idList = ids.Split(new string[] { "," }, StringSplitOptions.None);
				foreach(string id in idList) {
					videos.Add(id.Trim());
				}
			}
			return videos;
		}

		public List<ScenarioEvent> BuildEventList() {
			List<ScenarioEvent> scenarioEvents = new List<ScenarioEvent>();
			
			if(this.scenarioEvents != null) {
				// Pairs each trigger with its parsed array so that a single loop can turn them all
				// into ScenarioEvents.
				Dictionary<ScenarioEvent.EventTrigger, ScenarioEvents.Event[]> eventsByTrigger = new Dictionary<ScenarioEvent.EventTrigger, ScenarioEvents.Event[]>();
				eventsByTrigger.Add(ScenarioEvent.EventTrigger.Open, this.scenarioEvents.open);
				eventsByTrigger.Add(ScenarioEvent.EventTrigger.OpenExpired, this.scenarioEvents.open_expired);
				eventsByTrigger.Add(ScenarioEvent.EventTrigger.FirstOpen, this.scenarioEvents.open_first);

				eventsByTrigger.Add(ScenarioEvent.EventTrigger.ClickLockedVideo, this.scenarioEvents.click_locked_video);
				eventsByTrigger.Add(ScenarioEvent.EventTrigger.ClickLockedPuzzle, this.scenarioEvents.click_locked_puzzle);
				eventsByTrigger.Add(ScenarioEvent.EventTrigger.ClickLockedSkin, this.scenarioEvents.click_locked_skin);
				eventsByTrigger.Add(ScenarioEvent.EventTrigger.ClickShopCart, this.scenarioEvents.click_shop_cart);
				eventsByTrigger.Add(ScenarioEvent.EventTrigger.ClickSettingsSubscription, this.scenarioEvents.click_subscription_settings);

				// Each ScenarioEvent produced carries the trigger whose array it came from.
				foreach(KeyValuePair<ScenarioEvent.EventTrigger, ScenarioEvents.Event[]> eventGroup in eventsByTrigger) {
					ScenarioEvents.Event[] eventList = eventGroup.Value;
					if(eventList != null) {
						foreach(ScenarioEvents.Event evt in eventList) {
							// Entries for which BuildAction returns null are left out, and null
							// trigger arrays add nothing.
							ScenarioAction action = ScenarioAction.BuildAction(evt.action, evt.context);
							if(action != null) scenarioEvents.Add(new ScenarioEvent(action, eventGroup.Key));
						}
					}
				}
			}

			return scenarioEvents;
		}

		/// <summary>
		/// Without parameters, trial mode and disabled login read false, locked skins and referral
		/// read true, the content tree values read null, and the sampling rate reads 0 rather than
		/// the -1 parse default.
		/// </summary>
		public bool IsTrialModeOn() {
			return applicationParameters != null && applicationParameters.trial_mode;
		}

		public bool AreNewSkinsLocked() {
			return applicationParameters == null || applicationParameters.lock_new_skins;
		}

		public float GetSamplingRate() {
			return applicationParameters != null ? applicationParameters.sampling_rate : 0;
		}

		public string GetContentTreeUrl() {
			return applicationParameters != null ? applicationParameters.content_tree_url : null;
		}

		public string GetContentTreeVersion() {
			return applicationParameters != null ? applicationParameters.content_tree_version : null;
		}

		public bool IsUnifiedLoginDisabled() {
			return applicationParameters != null && applicationParameters.disable_unified_login;
		}

		public bool ShouldShowReferral() {
			return applicationParameters == null || applicationParameters.show_referral;
		}
	}
}
