/*
 * Loads the video-group JSON once the main JSON is Available, then loads each group's video-list
 * JSONs one after another and stores each result on its ListData.VideoList. Execute and
 * DownloadVideoLists call each other: a list request that finds the group data missing,
 * Unavailable or in Error restarts Execute, which reloads everything. Versions named in a parent
 * JSON decide when a cached child file is stale and must be downloaded again.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Strategy of loading json data of VideoGroupData.
/// </summary>
public class VideoGroupLoadStrategy : AContentLoadStrategy {
  /// <summary>
  /// Default constructor calling the original from the base class.
  /// </summary>
  /// <param name="controller">Calling main thread controller.</param>
  public VideoGroupLoadStrategy (UnityEngine.MonoBehaviour controller) : base (controller) {
  }

  /// <inheritdoc/>
  public override IEnumerator Execute (ContentDataManager manager) {
    if (manager.MainJsonData.State == ContentTreeInfo.ContentState.Available) {
      // Skips starting a second load while one is already in progress.
      if (manager.VideoGroupData == null || (manager.VideoGroupData != null && manager.VideoGroupData.State != ContentTreeInfo.ContentState.Loading)) {
        VideoGroupData videoGroupData = new VideoGroupData ();
        string videoGroupUrl = ContentTreeInfo.GetVideoGroupsUrl();
        yield return _controller.StartCoroutine(LoadJson<VideoGroupData>(ContentTreeInfo.VideoGroupLocalPath, videoGroupUrl, videoGroupData, (JsonData value) => {
            videoGroupData = (VideoGroupData) value;
        }));
        if (videoGroupData.State == ContentTreeInfo.ContentState.Available) {
          manager.VideoGroupData = videoGroupData;
          UnityEngine.Debug.Log (manager.Tag + "VideoGroupJson loaded!");
          // The main JSON names the expected group version. A mismatch means the cached file is
          // stale, so it is fetched again with forceUpdate set.
          if (manager.MainJsonData.VideoVersion != manager.VideoGroupData.Version) {
            yield return _controller.StartCoroutine(LoadJson<VideoGroupData>(ContentTreeInfo.VideoGroupLocalPath, videoGroupUrl, manager.VideoGroupData, (JsonData value) => {
                manager.VideoGroupData = (VideoGroupData) value;
            }, true));
          }
          yield return _controller.StartCoroutine (DownloadVideoGroupsJsons (manager));
        }
        else {
          UnityEngine.Debug.Log (manager.Tag + "Retrying to load VideoGroupJson...");
          yield return new UnityEngine.WaitForSeconds (1f);
          // Retries once per second for as long as the load fails.
          yield return _controller.StartCoroutine (Execute (manager));
        }
      }
    }
  }

  private IEnumerator DownloadVideoGroupsJsons (ContentDataManager manager, bool forceUpdate = false) {
    VideoGroupData videoGroupData = manager.VideoGroupData;
    if (videoGroupData.Groups != null) {
      foreach (VideoGroupData.GroupData group in videoGroupData.Groups) {
        yield return _controller.StartCoroutine (DownloadVideoLists (manager, videoGroupData, group.Id));
      }
    }
  }

  /// <summary>
  /// Method to load VideoListData data-file simple by passing groupId.
  /// </summary>
  /// <param name="groupId">Id of the VideoGroupData that wants to load its VideoListData.</param>
  public IEnumerator DownloadVideoLists (ContentDataManager manager, string groupId) {
    VideoGroupData videoGroupData = manager.VideoGroupData;
    yield return _controller.StartCoroutine (DownloadVideoLists (manager, videoGroupData, groupId));
  }

  /// <summary>
  /// Method to load VideoListData data-file. This method needs the Json be already deserialized.
  /// </summary>
  /// <param name="videoGroupData">Holder of the group metadata, with metadata of the videolist.</param>
  /// <param name="groupId">Id of the group that wants to load its VideoListData.</param>
  private IEnumerator DownloadVideoLists (ContentDataManager manager, VideoGroupData videoGroupData, string groupId) {
    // Missing or failed group data triggers a full Execute, which loads every group's lists, so
    // this call stops after it.
    if (videoGroupData == null || (videoGroupData != null && (videoGroupData.State == ContentTreeInfo.ContentState.Unavailable || videoGroupData.State == ContentTreeInfo.ContentState.Error))) {
      yield return _controller.StartCoroutine (Execute (manager));
      yield break;
    }
    // A group load that is still running fetches all lists itself when it completes, so nothing is
    // done here.
    if (videoGroupData != null && videoGroupData.State == ContentTreeInfo.ContentState.Loading) {
      yield break;
    }
    VideoGroupData.GroupData group = videoGroupData [groupId];
    if (group != null) {
      List<VideoGroupData.ListData> lists = group.Lists;
      videoGroupData [groupId].State = ContentTreeInfo.ContentState.Unavailable;
      for (int i = 0; i < lists.Count; ++i) {
        VideoGroupData.ListData list = lists[i];
        // A group's lists share one folder, and LoadJson names the file after the URL's last
        // segment. With group id g7 and a Definition ending in /list1.json, the cache file is
        // VideoListLocalPath/g7/list1.json.
        string localFilePath = ContentTreeInfo.VideoListLocalPath + "/" + group.Id;
        string fileUrl = videoGroupData.BaseUrl + list.Definition;
        // A fresh object is assigned first, so VideoList is not null at the checks below. If the
        // load fails, it stays an empty instance whose state is Unavailable or Error.
        list.VideoList = new VideoListData ();
        yield return _controller.StartCoroutine(LoadJson<VideoListData>(localFilePath, fileUrl, list.VideoList, (JsonData value) => {
            list.VideoList = (VideoListData) value;
        }));

        // ListData.Version, taken from the group JSON, names the expected list version. An empty
        // instance left by a failed load has no version, so a forced download follows unless both
        // versions are null.
        if (list.Version != list.VideoList.Version) {
          yield return _controller.StartCoroutine(LoadJson<VideoListData>(localFilePath, fileUrl, list.VideoList, (JsonData value) => {
              list.VideoList = (VideoListData) value;
          }, true));
        }
        // The group's state is rewritten on every pass, so after the loop it reflects only the
        // last list processed.
        if (list != null && list.VideoList.Videos != null) {
          videoGroupData [groupId].State = ContentTreeInfo.ContentState.Available;
        }
        else {
          videoGroupData [groupId].State = ContentTreeInfo.ContentState.Error;
        }
      }
    }
  }
}
