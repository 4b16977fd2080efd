/*
 * Front for the loaded content tree: it reads segments from the main JSON data, and video groups
 * and lists from the video group data, both held by a ContentDataManager, and answers load,
 * failure and lookup questions about them. Loading, refreshing and video list downloads are
 * delegated to the data manager and a ContentRefresher. A segment refers to groups through its
 * playables, and a group holds lists whose VideoList carries a state and videos, so most queries
 * walk from segment to group to list. The instance persists across scenes.
 */
using Syvelix.BravaVo;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainContentController : MonoBehaviour
{
    private static MainContentController _instance;
    
    [SerializeField] private ContentDataManager _dataManager;
    private ContentRefresher _contentRefresher;

    public Action OnDownloadFinished;

    /// <summary>
    /// Accessing it with no instance creates a GameObject carrying this component, whose Awake
    /// builds the managers.
    /// </summary>
    public static MainContentController Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject debugObject = new GameObject();
                debugObject.name = "MainContentController";
                _instance = debugObject.AddComponent<MainContentController>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        // Only the first instance claims the singleton; a later one still persists and builds its
        // own managers.
        if (_instance == null)
        {
            _instance = this;
        }
        
        DontDestroyOnLoad(gameObject);

        // Replaces any serialized ContentDataManager with a fresh one bound to this component.
        _dataManager = new ContentDataManager(this);
        _contentRefresher = new ContentRefresher();
    }

    void OnDesable()
    {
        _instance = null;
    }

    public void LoadOrRefreshContentTree()
    {
        _contentRefresher.LoadOrRefreshContent();
    }

    public void LoadContentTree(bool forceUpdate = false, Action<bool> mainJsonLoadedCallback = null)
    {
        _dataManager.Load(forceUpdate, mainJsonLoadedCallback);
    }

    /// <summary>
    /// Runs two passes: first it clears the error on each referenced group, logging an analytics
    /// event when the group is missing, then it downloads the video lists for each playable's group
    /// one after another, each waiting for the previous.
    /// </summary>
    public IEnumerator LoadSegment(string segmentId)
    {
        var segment = FindSegment(segmentId);
        var groupData = GetVideoGroupData();

        foreach (var playabe in segment.Playables)
        {
            var groupId = playabe.GetGroupId();
            // A null group means the main JSON names a group the video group data lacks.
            var group = groupData[groupId];

            if (group != null)
            {
                group.ClearError();
            }
            else
            {
                Debug.LogWarning("[MainContentController] There is something wrong between videogroups.json and bravavo_main.json");
                LogEventDownloadMainJsonError(groupId, groupData.Version);
            }
        }

        foreach (var playabe in segment.Playables)
        {
            yield return StartCoroutine(_dataManager.DownloadVideoLists(playabe.GetGroupId()));
        }
    }

    private void LogEventDownloadMainJsonError(string groupId ,string videoGroup)
    {

        // If reading any version throws, the event is still logged without parameters and the
        // exception goes to the error log.
        try
        {
            var eventParameters = new Dictionary<string, string>();
            eventParameters.Add("Group Id", groupId);
            eventParameters.Add("MainJson Version", _dataManager.MainJsonData.Version);
            eventParameters.Add("MainJson Video Version", _dataManager.MainJsonData.VideoVersion);
            eventParameters.Add("VideoGroups Version", _dataManager.VideoGroupData.Version);
            AnalyticsManager.Instance.LogEvent("Error-ContentTree", eventParameters, 1);

        }
        catch (Exception e)
        {
            AnalyticsManager.Instance.LogEvent("Error-ContentTree", 1);
            Debug.LogError("[MainContentController] Cant log event Error-DownloadMainJson: " + e);
        }

    }

    public bool IsMainJsonLoaded()
    {
        return _dataManager.IsMainJsonLoaded();
    }

    /// <summary>
    /// Yields one frame at a time until the data manager reports the content tree finished.
    /// </summary>
    public IEnumerator WaitForVideoGroupLoad()
    {
        while (!IsVideoGroupLoaded())
        {
            yield return null;
        }
    }

    public bool IsVideoGroupLoaded()
    {
        return _dataManager.IsContentTreeFinished;
    }

    public bool IsSegmentLoaded(string segmentId)
    {
        var segment = FindSegment(segmentId);
        var result = IsSegmentLoaded(segment);
        return result;
    }

    /// <summary>
    /// False for a null segment, no playables or no video group data; otherwise true only when
    /// every playable's group has lists and all of them are ready.
    /// </summary>
    public bool IsSegmentLoaded(MainJsonData.SegmentData segment)
    {
        var result = true;

        var videoGroupData = _dataManager.VideoGroupData;
        // maintJson file contais no videogroups data, loading error!
        if (segment == null || segment.Playables.IsNullOrEmpty() || videoGroupData == null)
        {
            result = false;
        }
        else
        {
            foreach (var playabe in segment.Playables)
            {
                var group = GetGroupData(playabe);
                if (!IsGroupLoaded(group))
                {
                    result = false;
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Null video group data counts as not failed, while a whole-tree error counts as failed;
    /// otherwise any list in Error among the segment's groups fails it. A segment can be neither
    /// loaded nor failed while lists are still loading.
    /// </summary>
    public bool IsSegmentLoadFailed(MainJsonData.SegmentData segment)
    {
        var result = false;

        var videoGroupData = _dataManager.VideoGroupData;
        
        if (videoGroupData == null)
        {
            result = false;
        }
        else if (videoGroupData.State == ContentTreeInfo.ContentState.Error)
        {
            result = true;
        }
        else
        {
            foreach (var playabe in segment.Playables)
            {
                var group = GetGroupData(playabe);

                if (IsGroupLoadFailed(group))
                {
                    result = true;
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Ready means the list has a VideoList in Available state with a non-null Videos collection.
    /// </summary>
    public bool IsListReady(VideoGroupData.ListData list)
    {
        return list != null && list.VideoList != null
            && list.VideoList.State == ContentTreeInfo.ContentState.Available
            && list.VideoList.Videos != null;
    }

    public bool IsListLoadFailed(VideoGroupData.ListData list)
    {
        return list != null && list.VideoList != null
           && list.VideoList.State == ContentTreeInfo.ContentState.Error;
    }

    public MainJsonData GetMainJsonData()
    {
        return _dataManager.MainJsonData;
    }

    public VideoGroupData GetVideoGroupData()
    {
        return _dataManager.VideoGroupData;
    }

    public VideoGroupData.GroupData GetGroupData(MainJsonData.PlayableData playable)
    {
        string groupId = playable.GetGroupId();
        return _dataManager.VideoGroupData[groupId];
    }

    public VideoGroupData.GroupData GetGroupData(string groupId)
    {
        return _dataManager.VideoGroupData[groupId];
    }

    public VideoGroupData.GroupData GetGroupDataByVideoList(string videoListId)
    {

        // Returns the first group holding a list with that id, or null when none does.
        return _dataManager.VideoGroupData.Groups.Find(delegate (VideoGroupData.GroupData group)
        {
            return group.Lists.Find((VideoGroupData.ListData list) => { return list.Id == videoListId; }) != null;
        });
    }

    /// <summary>
    /// Dereferences every list's VideoList.Videos, so the group must be fully loaded before
    /// calling.
    /// </summary>
    public int GetCharacterVideosCount(string groupId)
    {
        var result = 0;

        var groupData = _dataManager.VideoGroupData[groupId];
        foreach (var list in groupData.Lists)
        {
            result += list.VideoList.Videos.Count;
        }

        return result;
    }

    public string GetBaseUrl()
    {
        return _dataManager.MainJsonData.BaseUrl;
    }

    /// <summary>
    /// Copies the video ids into an array in list order.
    /// </summary>
    public string[] GetVideosStringList(VideoListData videoListData)
    {
        int videoCount = videoListData.Videos.Count;
        var videosString = new string[videoCount];

        for (int index = 0; index < videoCount; index++)
        {
            videosString[index] = videoListData.Videos[index].Id;
        }

        return videosString;
    }

    public VideoGroupData.ListData FindCharacterList(string id)
    {
        VideoGroupData.ListData characterList = null;

        var groupData = GetVideoGroupData();

        // Groups are searched in order and the first matching list wins; a miss goes to
        // AssertItem.
        foreach (var group in  groupData.Groups)
        {
            characterList = group.Lists.Find((list) => list.Id.Equals(id));
            if (characterList != null)
                break;
        }

        AssertItem(characterList, id);

        return characterList;
    }

    public MainJsonData.SegmentData FindSegment(string id)
    {
        MainJsonData.SegmentData segment = null;

        // Matches segments by Id with ==; a miss is passed to AssertItem like list lookups.
        segment = _dataManager.MainJsonData.Segments.Find((item) =>
        {
            return item.Id == id;
        });

        AssertItem(segment, id);

        return segment;
    }

    public List<MainJsonData.SegmentData> FindSegmentsByListId(string listId)
    {
        string groupId = string.Empty;

        // Scans every group without stopping, so if several groups hold the list the last one
        // wins; with no match groupId stays empty and the result is an empty list.
        foreach (var group in _dataManager.VideoGroupData.Groups)
        {
            foreach (var list in group.Lists)
            {
                if (String.Equals(list.Id, listId))
                {
                    groupId = group.Id;
                }
            }
        }

        return FindSegmentsByGroupId(groupId);
    }

    public List<MainJsonData.SegmentData> FindSegmentsByGroupId(string groupId)
    {
        var result = new List<MainJsonData.SegmentData>();

        if (!string.IsNullOrEmpty(groupId))
        {
            foreach (var segment in _dataManager.MainJsonData.Segments)
            {
                // A segment is added once per matching playable, so two playables in the same
                // group add it twice.
                foreach (var playable in segment.Playables)
                {
                    if (string.Equals(playable.GetGroupId(), groupId))
                    {
                        result.Add(segment);
                    }
                }
            }
        }
        return result;
    }

    public List<VideoGroupData.ListData> GetListsData(MainJsonData.SegmentData segment)
    {
        var listsData = new List<VideoGroupData.ListData>();

        VideoGroupData.GroupData groupData = null;

        foreach (var playabe in segment.Playables)
        {
            groupData = GetGroupData(playabe);

            // Playables whose group is missing are skipped rather than failing.
            if (groupData != null)
            {
                listsData.AddRange(groupData.Lists);
            }
        }
        return listsData;
    }

    /// <summary>
    /// True when the segment's groups hold exactly one list in total: one playable whose group has
    /// one list gives 1, while two such playables give 2 and false.
    /// </summary>
    public bool IsCharacterSegment(MainJsonData.SegmentData segment)
    {
        var listsData = GetListsData(segment);
        return listsData.Count == 1;
    }

    /// <summary>
    /// Flattens every video of every list in the segment's groups, in playable then list order; it
    /// has no null checks, so it needs a segment for which IsSegmentLoaded is true.
    /// </summary>
    public List<VideoListData.VideoData> GetVideoList(MainJsonData.SegmentData segment)
    {
        var videolist = new List<VideoListData.VideoData>();

        foreach (var playabe in segment.Playables)
        {
            var groupData = GetGroupData(playabe);

            foreach (var list in groupData.Lists)
            {
                foreach (var video in list.VideoList.Videos)
                    videolist.Add(video);
            }
        }

        return videolist;
    }

    public void CheckForUpdate()
    {
        _contentRefresher.CheckForUpdate();
    }

    #region Private Methods

    /// <summary>
    /// A null group or one with no lists counts as not loaded.
    /// </summary>
    private bool IsGroupLoaded(VideoGroupData.GroupData group)
    {
        bool result = true;

        if (group != null && !group.Lists.IsNullOrEmpty())
        {
            foreach (var list in group.Lists)
            {
                if (!IsListReady(list))
                {
                    result = false;
                    break;
                }
            }
        }
        else
        {
            result = false;
        }

        return result;
    }

    private bool IsGroupLoadFailed(VideoGroupData.GroupData group)
    {
        bool result = false;

        // A null group or one without lists never counts as failed, so it can't make
        // IsSegmentLoadFailed true.
        if (group != null && !group.Lists.IsNullOrEmpty())
        {
            foreach (var list in group.Lists)
            {
                if (IsListLoadFailed(list))
                {
                    result = true;
                    break;
                }
            }
        }

        return result;
    }

    private void AssertItem(object item, string id)
    {
        ItemNotFoundException.Assert(item, id);
    }
    #endregion
}
