/*
 * Tracks a badge state per video, grouped by wagon id, in a static dictionary and saves it as JSON
 * in a file under the internal data path. ReadBadgeInfo deletes an older-format file and loads the
 * saved one into the dictionary. AddCharacter then rebuilds a wagon from the current video list,
 * merging saved states with publish-date and free-access rules. SetVideoState changes one badge,
 * rewrites the file and notifies listeners. GetWagonState folds a segment's lists into one flag:
 * Ready outranks Free, then New.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

namespace Syvelix.BravaVo {
    public class BadgeInfo {
        public WagonBadgeInfo[] wagons;

        /// <summary>
        /// Builds plain dictionaries and lists for MiniJSON and stores each state as its enum
        /// number, so Ready is written as 2. Throws if wagons, or any wagon's videos, is null.
        /// </summary>
        public string ToJson() {
            Dictionary<string, object> jsonObject = new Dictionary<string, object>();

            List<Dictionary<string, object>> wagonJsonList = new List<Dictionary<string, object>>();
            foreach (WagonBadgeInfo wbi in wagons) {
                Dictionary<string, object> wagonJson = new Dictionary<string, object>();

                wagonJson["id"] = wbi.id;

                List<Dictionary<string, object>> videoJsonList = new List<Dictionary<string, object>>();
                foreach (VideoBadgeInfo video in wbi.videos) {
                    Dictionary<string, object> videoJson = new Dictionary<string, object>();

                    videoJson["id"] = video.id;
                    // FromJson unboxes this value as a long, so it is written as a long too.
                    videoJson["state"] = (long) video.state;
                    
                    videoJsonList.Add(videoJson);
                }
                wagonJson["videos"] = videoJsonList;
                wagonJsonList.Add(wagonJson);
            }
            jsonObject["wagons"] = wagonJsonList;

            string json = MiniJSON.Json.Serialize(jsonObject);

            return json;
        }

        /// <summary>
        /// With no "wagons" key, the result has null wagons. A missing id, videos or state key, a
        /// state that isn't a whole number, or JSON that doesn't parse to a dictionary all throw.
        /// </summary>
        public static BadgeInfo FromJson(string json) {
            BadgeInfo bi = new BadgeInfo();
            Dictionary<string, object> jsonObject = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
            
            if (jsonObject.ContainsKey("wagons")) {
                List<object> wagonJsonList = jsonObject["wagons"] as List<object>;
                bi.wagons = new WagonBadgeInfo[wagonJsonList.Count];
                
                for (int i = 0; i < wagonJsonList.Count; i++) {
                    Dictionary<string, object> wagonJson = wagonJsonList[i] as Dictionary<string, object>;
                    WagonBadgeInfo wbi = new WagonBadgeInfo();
                    
                    wbi.id = wagonJson["id"] as string;
                    
                    List<object> videoJsonList = wagonJson["videos"] as List<object>;
                    wbi.videos = new VideoBadgeInfo[videoJsonList.Count];
                    
                    for (int k = 0; k < videoJsonList.Count; k++) {
                        Dictionary<string, object> videoJson = videoJsonList[k] as Dictionary<string, object>;
                        VideoBadgeInfo vbi = new VideoBadgeInfo();
                        
                        vbi.id = videoJson["id"] as string;
                        
                        long stateInt = (long) videoJson["state"];
                        
                        // Numbers outside the enum become undefined BadgeState values rather than
                        // being rejected.
                        vbi.state = (VideoBadgeInfo.BadgeState) (int) stateInt;
                        
                        wbi.videos[k] = vbi;
                    }
                    
                    bi.wagons[i] = wbi;
                }
            }

            return bi;
        }
    }

    public class WagonBadgeInfo {
        /// <summary>
        /// Order differs from VideoBadgeInfo.BadgeState; only BadgeState values are stored in the
        /// file.
        /// </summary>
        public enum FlagState { New, Ready, Free, None };

        public string id;
        public VideoBadgeInfo[] videos;
    }

    public class VideoBadgeInfo {
        public enum BadgeState { None, New, Ready, Free };

        public string id;
        public BadgeState state;
    }

    public class GroupBadgeInfo {
		public enum BadgeState { New, Ready, ReadyAndNew, AllNew, None };
	}

    public class BadgeManager
    {
        private const string BadgeInfoDirectoryName = "/Data/";
		private const string BadgeInfoFileNameLegacy = "badge.info";
        private const string BadgeInfoFileName = "badge_v2.info";

        /// <summary>
        /// Keyed by the same value as WagonBadgeInfo.id. Filled by ReadBadgeInfo and AddCharacter
        /// and shared by every method here.
        /// </summary>
        private static Dictionary<string, WagonBadgeInfo> _wagons = new Dictionary<string, WagonBadgeInfo>();

        public static event Action notifyUpdateWagonFlag;

        /// <summary>
        /// Reads saved badges for each of the segment's lists that has a wagon entry. A Free badge
        /// counts only while the user isn't subscribed. The scan stops after the first list that
        /// contains a Ready badge. Example: a New badge and a Free badge give Free without a
        /// subscription, and New with one.
        /// </summary>
        public static WagonBadgeInfo.FlagState GetWagonState(string segmentId) {
            bool hasNew = false;
            bool hasReady = false;
            bool hasFree = false;

            MainContentController mainContentManager = MainContentController.Instance;
            MainJsonData.SegmentData segment = mainContentManager.FindSegment(segmentId);
            List<VideoGroupData.ListData> lists = mainContentManager.GetListsData(segment);

            foreach (VideoGroupData.ListData list in lists) {
                if (_wagons.ContainsKey(list.Id)) {
                    foreach (VideoBadgeInfo videoBadge in _wagons[list.Id].videos) {
                        switch(videoBadge.state) {
                            case VideoBadgeInfo.BadgeState.Free: hasFree = !SubscriptionManager.Instance.Subscribed; break;
                            case VideoBadgeInfo.BadgeState.New: hasNew = true; break;
                            case VideoBadgeInfo.BadgeState.Ready: { hasReady = true; break; }
                        }
                    }
                }
                if (hasReady) {
                    break;
                }
            }
            if (hasReady) {
                return WagonBadgeInfo.FlagState.Ready;
            } else if (hasFree) {
                return WagonBadgeInfo.FlagState.Free;
            } else if (hasNew) {
                return WagonBadgeInfo.FlagState.New;
            } else {
                return WagonBadgeInfo.FlagState.None;
            }
        }

        public static VideoBadgeInfo.BadgeState GetVideoState(string characterId, string videoId)
        {
            if (_wagons.ContainsKey(characterId)) {
                foreach (VideoBadgeInfo badge in _wagons[characterId].videos) {
                    if(string.Equals(badge.id, videoId)) {
                        return badge.state;
                    }
                }
            }

            return VideoBadgeInfo.BadgeState.None;
        }

        /// <summary>
        /// The file is rewritten for each badge whose state actually changes. Listeners are
        /// notified whenever the wagon exists, even if nothing changed, and an unknown wagon is
        /// ignored.
        /// </summary>
        public static void SetVideoState(string characterId, string videoId, VideoBadgeInfo.BadgeState state)
        {
            if (_wagons.ContainsKey(characterId)) {
                foreach (VideoBadgeInfo badge in _wagons[characterId].videos) {
                    if(string.Equals(badge.id, videoId) && badge.state != state) {
                        badge.state = state;

                        Write();
                    }
                }

                notifyUpdateWagonFlag.Fire();
            }
        }

        /// <summary>
        /// Saves every wagon in the dictionary, not only the changed ones.
        /// </summary>
        public static void Write() {
            BadgeInfo badgeInfo = new BadgeInfo();
            
			badgeInfo.wagons = new WagonBadgeInfo[_wagons.Count];
            _wagons.Values.CopyTo(badgeInfo.wagons, 0);

            WriteBadgeInfo(badgeInfo);
        }

        /// <summary>
        /// Creates the data folder on the first save; WriteAllText replaces any existing file.
        /// </summary>
        public static void WriteBadgeInfo(BadgeInfo badgeInfo) {
            string directoryPath = StoragePlugin.InternalDataPath + BadgeInfoDirectoryName;
            
	        string path = directoryPath + BadgeInfoFileName;

			string badgeInfoJson = badgeInfo.ToJson();

			if (!Directory.Exists(directoryPath)) {
				Directory.CreateDirectory(directoryPath);
			}

			File.WriteAllText(path, badgeInfoJson, System.Text.Encoding.UTF8);
        }

        /// <summary>
        /// Replaces the wagon's entry, so saved badges for videos no longer listed are dropped, and
        /// doesn't write the file. A saved state is kept, except that New turns to None once 7 or
        /// more days have passed since publishing. With no saved state, an available video is Free
        /// for a user without a subscription. Otherwise the state is New if published under 7 days
        /// ago, else None. Example: no saved entry, subscribed, published 3 days ago gives New.
        /// </summary>
        public static void AddCharacter(string characterId, List<VideoListData.VideoData> videos, List<string> freeVideos, bool isTrial, bool subscribed) {
            WagonBadgeInfo wagonBadgeInfo = new WagonBadgeInfo();
            
            wagonBadgeInfo.id = characterId;
            wagonBadgeInfo.videos = new VideoBadgeInfo[videos.Count];

            for (int i = 0; i < videos.Count; i++) {
                wagonBadgeInfo.videos[i] = new VideoBadgeInfo();

                string videoId = videos[i].Id;
                wagonBadgeInfo.videos[i].id = videoId;

				int daysElapsedFromPublishDate = BadgeManager.DaysFromNow(videos[i].PublishDate);
				
				bool isVideoAvailable = IsVideoAvailable(videos[i], freeVideos, isTrial);
                	
                VideoBadgeInfo savedVideoBadgeInfo = FindVideoBadgeInfoInWagonBadgeInfo(characterId, videoId);
                if (savedVideoBadgeInfo != null) {
					if(savedVideoBadgeInfo.state == VideoBadgeInfo.BadgeState.New && daysElapsedFromPublishDate >= 7) {
						wagonBadgeInfo.videos[i].state = VideoBadgeInfo.BadgeState.None;
					} else {
                    	wagonBadgeInfo.videos[i].state = savedVideoBadgeInfo.state;
					}
                } else if (isVideoAvailable && !subscribed) {
                    wagonBadgeInfo.videos[i].state = VideoBadgeInfo.BadgeState.Free;
                } else {
                	wagonBadgeInfo.videos[i].state = daysElapsedFromPublishDate < 7 ? VideoBadgeInfo.BadgeState.New : VideoBadgeInfo.BadgeState.None;
                }
            }

            // Stored only after the loop, so the lookups above still read the previous states.
            _wagons[characterId] = wagonBadgeInfo;
        }

        /// <summary>
        /// A trial makes every video available. Otherwise a video counts when its id is in
        /// freeVideos or it is marked free.
        /// </summary>
        private static bool IsVideoAvailable(VideoListData.VideoData video, List<string> freeVideos, bool isTrial) {
			if (video == null) {
				return false;
			}
			
			if(isTrial) {
				return true;
			}

			foreach(string id in freeVideos) {
				if(video.Id.Equals(id)) {
					return true;
				}
			}

			return video.IsFree;
		}

        private static VideoBadgeInfo FindVideoBadgeInfoInWagonBadgeInfo(string characterId, string videoId) {
            if (_wagons.ContainsKey(characterId)) {
                WagonBadgeInfo wagonBadgeInfo = _wagons[characterId];
                if (wagonBadgeInfo != null) {
                    foreach (VideoBadgeInfo infoFromMemory in wagonBadgeInfo.videos) {
                        if (string.Equals(infoFromMemory.id, videoId)) {
                            return infoFromMemory;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Treats the timestamp as milliseconds since 1970 and returns whole days, truncated. 6
        /// days 23 hours gives 6, and a date under a day ahead gives 0.
        /// </summary>
        public static int DaysFromNow(long unixTimeStamp) {
            DateTime origin = new DateTime(1970, 1, 1);
            DateTime publishDate = origin.AddMilliseconds(unixTimeStamp);

            TimeSpan difference = DateTime.Now - publishDate;
            return difference.Days;
        }

        /// <summary>
        /// Any exception, such as an unreadable file, bad JSON or a wagon id already in the
        /// dictionary, is logged and ends the load. Wagons added before the failure stay in place,
        /// so a second call with the same file stops at the first duplicate.
        /// </summary>
        public static void ReadBadgeInfo() {
			try {
				string path = StoragePlugin.InternalDataPath + BadgeInfoDirectoryName + BadgeInfoFileNameLegacy;

		        string badgeInfoPath = StoragePlugin.InternalDataPath + BadgeInfoDirectoryName + BadgeInfoFileName;
	
	            // The older-format file is deleted without being read.
	            if (File.Exists(path)) {
	                File.Delete(path);
	            }

	            if (File.Exists(badgeInfoPath)) {
	                string badgeInfoJson = File.ReadAllText(badgeInfoPath, System.Text.Encoding.UTF8);

                    BadgeInfo badgeInfo = BadgeInfo.FromJson(badgeInfoJson);
					if (badgeInfo != null) {
	                    foreach (WagonBadgeInfo wbi in badgeInfo.wagons) {
	                        _wagons.Add(wbi.id, wbi);
	                    }
	                }
	            }
			} catch (Exception e) {
				Debug.Log("BadgeManager Error: Could not read badge info: " + e.Message);
			}
        }

        /// <summary>
        /// Notifies listeners without changing or saving any state.
        /// </summary>
        public static void UpdateListeners() {
            notifyUpdateWagonFlag.Fire();
        }
    }
}
