using System;
using System.Collections.Generic;
using UnityEngine;
using Syvelix.BravaVo;

/// <summary>
/// Group index: each group lists video list files whose Definition is appended to BaseUrl to fetch
/// them.
/// </summary>
public class VideoGroupData : JsonData
{
    #region Class

    /// <summary>
    /// Class that holds all the data of a group inside a main group. Usually:<c>VideoGroupData</c>.
    /// </summary>
    public class GroupData
    {
        /// <summary>
        /// Private field to keep the current content state from the Json data.
        /// </summary>
        ContentTreeInfo.ContentState _state;

        /// <summary>
        /// imageBase is passed down to prefix each list's banner.
        /// </summary>
        public GroupData (Dictionary<string, object> dictionariedData, string imageBase)
        {
            Id          	= DictionaryUtils.GetString(dictionariedData, JsonKeys.ID);
            Name        	= DictionaryUtils.GetString(dictionariedData, JsonKeys.NAME);
            Image       	= DictionaryUtils.GetString(dictionariedData, JsonKeys.IMAGE);
            Tags        	= DictionaryUtils.GetStringList(dictionariedData, JsonKeys.TAGS);
            Ages        	= DictionaryUtils.GetStringList(dictionariedData, JsonKeys.AGES);
			// The long is truncated to int and then stored in a float property.
			Popularity  	= (int) DictionaryUtils.GetLong(dictionariedData, JsonKeys.POPULARITY);
            // A group without "lists" throws KeyNotFoundException and aborts the whole file's
            // parse.
            List<System.Object> lists = (List<System.Object>) dictionariedData[JsonKeys.LISTS];
            Lists           = new List<VideoGroupData.ListData> ();
            VideoGroupData.ListData listData = null;
            foreach (System.Object list in lists)
            {
                listData = new VideoGroupData.ListData(((Dictionary<string, object>)list), imageBase);
                Lists.Add (listData);
            }
            Consumption = DictionaryUtils.GetString (dictionariedData, JsonKeys.CONSUMPTION);
        }

        /// <summary>
        /// Return the group's state.
        /// </summary>
        public ContentTreeInfo.ContentState State
        {
            get { return _state; }
            set { _state = value; }
        }

        public string Id       { get; set; }
        public string Name       { get; set; }
        private string Image     { get; set; }
        private List<string> Tags      { get; set; }
        private List<string> Ages      { get; set; }
        private float Popularity  { get; set; }
        public List<VideoGroupData.ListData> Lists     { get; private set; }
        public string Consumption { get; set; }

        /// <summary>
        /// Returns the first list holding the episode; lists whose VideoList is not loaded yet
        /// are skipped.
        /// </summary>
        public VideoListData GetVideoListByEpisodeId (string episodeId)
        {
            if (Lists != null)
            {
                if (Lists.Count >= 1)
                {
                    foreach (VideoGroupData.ListData list in Lists)
                    {
                        if (list.VideoList == null) continue;
                        foreach (VideoListData.VideoData videoData in list.VideoList.Videos)
                        {
                            if (videoData.Id == episodeId)
                                return list.VideoList;
                        }
                    }
                }
            }

            return null;
        }

        public VideoListData GetVideoList (string listId)
        {
            if (Lists != null)
            {
                if (Lists.Count >= 1)
                {
                    foreach (VideoGroupData.ListData list in Lists)
                    {
                        if (list.Id == listId)
                        {
                            return list.VideoList;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Clears error state, mostly called to re-execute load strategies.
        /// </summary>
        public void ClearError()
        {
            // Only Error is reset; Loading and Available states are kept so an in-progress or good
            // load is not repeated.
            if (State == ContentTreeInfo.ContentState.Error) State = ContentTreeInfo.ContentState.Unavailable;

            if (Lists != null) {
                foreach (ListData list in Lists) {
                    if (list != null) list.ClearError ();
                }
            }
        }
    }

    /// <summary>
    /// Class that holds metadata of a <c>VideoListData</c>.
    /// </summary>
    public class ListData : JsonData
    {
        /// <summary>
        /// Constructor of a ListData instance.
        /// </summary>
        /// <param name="dictionariedData">JSON object in a dictionary format.</param>
        /// <param name="imageBase">Base url prepended to the banner of a <c>VideoListData</c>.</param>
        public ListData (Dictionary<string, object> dictionariedData, string imageBase)
        {
            // Version here is the expected version of the list file; it is compared with the
            // loaded file's own Version to force a redownload.
            Id          = DictionaryUtils.GetString(dictionariedData, JsonKeys.ID);
            Version     = DictionaryUtils.GetString(dictionariedData, JsonKeys.VERSION);
            Definition  = DictionaryUtils.GetString(dictionariedData, JsonKeys.DEFINITION);
            Image       = DictionaryUtils.GetString(dictionariedData, JsonKeys.IMAGE);
            Banner      = imageBase + DictionaryUtils.GetString(dictionariedData, JsonKeys.BANNER);
        }

        public string Id { get; set; }
        public string Definition { get; private set; }
        public string Image { get; set; }
        public string Banner { get; set; }
        public VideoListData VideoList { get; set; }

        /// <summary>
        /// Clears error state, mostly called to re-execute load strategies.
        /// </summary>
        public void ClearError()
        {
            if (State == ContentTreeInfo.ContentState.Error) State = ContentTreeInfo.ContentState.Unavailable;

            // VideoList is null until DownloadVideoLists creates it.
            if (VideoList != null) VideoList.ClearError ();
        }
    }

    #endregion

    public VideoGroupData ()
    {
    }
        
    /// <summary>
    /// Url of video files.
    /// </summary>
    public string BaseUrl           { get; private set; }

    /// <summary>
    /// Url of image icons.
    /// </summary>
    private string ImageBaseUrl       { get; set; }
    private string Message            { get; set; }

    /// <summary>
    /// Gets the list of <b>VideoGroupData.GroupData</b> inside <i>VideoGroupData</i>.
    /// </summary>
    public List<VideoGroupData.GroupData> Groups { get; set; }

    /// <summary>
    /// Finds and returns a group in this <c>VideoGroupData</c>.
    /// </summary>
    /// <param name="id">Id of the group to be returned.</param>
    public VideoGroupData.GroupData this [string id]
    {
        get
        {
            // Linear search by Id; with duplicate ids the first group wins.
            if (Groups != null)
            {
                if (Groups.Count >= 1)
                {
                    foreach (VideoGroupData.GroupData group in Groups)
                    {
                        if (group.Id == id)
                        {
                            return group;
                        }
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Overrides base class deserialization method to specialize it for deserializing VideoGroupData.
    /// </summary>
    /// <param name="dictionariedData">The JSON data source to deserialize.</param>
    public override void FromDictionary (Dictionary<string, object> dictionariedData)
    {
        BaseUrl         = DictionaryUtils.GetString (dictionariedData, JsonKeys.BASE_URL);
        ImageBaseUrl    = DictionaryUtils.GetString (dictionariedData, JsonKeys.IMAGE_BASE_URL);
        Message         = DictionaryUtils.GetString (dictionariedData, JsonKeys.MESSAGE);
        Version         = DictionaryUtils.GetString (dictionariedData, JsonKeys.VERSION);

        // A missing "groups" key throws KeyNotFoundException.
        List<object> groups = (List<object>)dictionariedData[JsonKeys.GROUPS];
        Groups = new List<GroupData>();
        GroupData group = null;
        foreach (object groupData in groups)
        {
            // Groups are built after ImageBaseUrl is set, since each list banner needs it.
            group = new VideoGroupData.GroupData((Dictionary<string, object>)groupData, ImageBaseUrl);
            Groups.Add(group);
        }
    }

    /// <summary>
    /// Clears error state, mostly called to re-execute load strategies.
    /// </summary>
    public void ClearError()
    {
        if (State == ContentTreeInfo.ContentState.Error) State = ContentTreeInfo.ContentState.Unavailable;

        if (Groups != null) {
            foreach (GroupData group in Groups) {
                if (group != null) group.ClearError ();
            }
        }
    }
}
