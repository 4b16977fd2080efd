/*
 * Tracks, downloads and plays the videos of every video list for a Unity app on Android. A
 * two-level map from list id to video id to VideoStatus is rebuilt from the segments of the main
 * JSON, and each entry's state is set by probing internal and external storage for the video file.
 * Downloads go through DownloadManager after guards on network type, concurrency, memory and
 * connectivity. Playback turns a list into PlaybackVideoData entries and passes them to the
 * current Android activity through AndroidJavaObject calls. SetupCharactersVideos or Refresh must
 * fill the map first, because download, play and random-play code index it without checks.
 */
using UnityEngine;
using LitJson;
using P31.Localization;
using Syvelix.BravaVo;
using System;
using System.Collections;
using System.Collections.Generic;
using Vectrosity;
using System.IO;

public partial class VideoManager : MonoBehaviour
{
  // Statics
  private const string VideoFolder = "Videos";
  /// <summary>
  /// Free external space, in MB, below which ShouldUseStream forces stream mode. For example, 180
  /// MB free is below 250, so downloading is refused.
  /// </summary>
  private const int MEGA_BYTES_FOR_STREAM = 250; //MB

  /// <summary>
  /// None is not stored on any entry here. GetVideoStateById returns it for a list or video id that
  /// is not in the map.
  /// </summary>
  public enum VideoState
  {
    Empty,
    Downloading,
    Downloaded,
    None
  };

  /// <summary>
  /// Mutable per-video record held in the map. DownloadVideoAndSubtitles passes the same instance
  /// to DownloadManager, so the State and Progress that the UI reads are the ones that download
  /// updates.
  /// </summary>
  public class VideoStatus
  {
    private string _videoId;
    private VideoState _state;
    private float _progress;
    private VideoBadgeInfo.BadgeState _badgeState;

    public VideoStatus () {}
    
    public string VideoId
    {
      get { return _videoId; }
      set { _videoId = value; }
    }
    
    public VideoState State
    {
      get { return _state; }
      set { _state = value; }
    }
    
    public float Progress 
    {
      get { return _progress; }
      set { _progress = value; }
    }

    public VideoBadgeInfo.BadgeState BadgeState 
    {
      get { return _badgeState; }
      set { _badgeState = value; }
    }
  }
  
  //Stream Video
  public const string encryptedVideoExtension = ".enc";
  public const string unencryptedVideoExtension = ".mp4";
  public const string unencryptedAudioExtension = ".mp3";  
  public const string subTitleExtension = ".srt";
  private const string StreamVideoKey = "STREAM_VIDEOS";
  private const string Download3GKey = "DOWNLOAD_3_G";
  private const string RefreshStreamHeuristicKey = "STREAM_HEURISTIC";
  private const string DownloadModeUnavailablePopupKey = "DownloadModeUnavailablePopupKey";

  /// <summary>
  /// When nothing is stored, the default of 1 makes streaming the mode. The setter saves to
  /// PlayerPrefs right away and then fires OnStreamVideoChange.
  /// </summary>
  public bool StreamVideos
  {
    get
    {
      return (PlayerPrefs.GetInt (StreamVideoKey, 1) == 1);
    }
    set
    {
      PlayerPrefs.SetInt (StreamVideoKey, value ? 1 : 0);
      PlayerPrefs.Save ();
      OnStreamVideoChange.Fire ();
    }
  }

  /// <summary>
  /// Awake replaces this true initializer with the stored preference. That preference defaults to
  /// 0, so a fresh install starts with downloads over carrier data turned off.
  /// </summary>
  private bool _download3G = true;
  public bool Download3G
  {
    get
    {
      return _download3G;
    }
    set
    {
      _download3G = value;
      PlayerPrefs.SetInt (Download3GKey, _download3G ? 1 : 0);
      PlayerPrefs.Save ();
    }
  }

  public System.Action OnStreamVideoChange;

  private string _videoSource;
  public bool stopedVideo = true;
  public static bool loadingVideo = false;
  public float downloadPercentage = 0;

  public class PlaybackVideoData
  {
    public PlaybackVideoData (string listDataId, VideoListData.VideoData videoData, bool isStream) 
    {
      try
      {
        VideoGroupData.GroupData groupData = MainContentController.Instance.GetGroupDataByVideoList (listDataId);
        GroupId = groupData.Id;
        GroupName = groupData.Name;
      }
      catch (Exception e)
      {
        Debug.LogError (e);
        GroupId = "unavailable";
        GroupName = "unavailable";
      }

      VideoId = videoData.Id;
      Url = videoData.GetCurrentQualityUrl ();
      Path = GetVideoPath (listDataId, videoData.Id, videoData.IsEncrypted());
      HasSubtitle = videoData.HasClosedCaption;
      VideoType = ScenarioManager.Instance.IsVideoFree (videoData.Id) ? "Free":"Paid";
      VideoName = videoData.Name;
      IsStream = isStream;
      int days = BadgeManager.DaysFromNow (videoData.PublishDate);
      IsNewVideo = days >= 7;
    }
    public string GroupId {get; set;}
    public string GroupName {get; set;}
    public string VideoId {get; set;}
    public string Url {get; set;}
    public string Path {get; set;}
    public bool HasSubtitle {get; set;}
    public bool IsStream {get; set;}
    public string  VideoType { get; set; }
    public string  VideoName { get; set; }
    public bool IsNewVideo { get; set; }
  }
  
  private string videoFile;
  public static bool playingVideo = false;
    
  private static AndroidJavaObject activityInstance;
  
  private const int MaximumVideoDownloadAllowed = 3;
  
  //CTTV
  public bool canRun = false;
  public bool checkUi = false;
  public bool checking = false;
  
  //Notifications
  Dictionary<string, System.Action<int>> _videoStateNotifications;

  /// <summary>
  /// Counts downloads started by DownloadVideo and not yet finished. When it reaches
  /// MaximumVideoDownloadAllowed (3), new requests are turned away with a voice line.
  /// </summary>
  private int _numberOfDownloadingVideos;

  /// <summary>
  /// Map from video list id to video id to status. Only AddCharacterVideos adds entries, and
  /// SetupCharactersVideosAsync clears the map before reloading all segments.
  /// </summary>
  private Dictionary<string, Dictionary<string, VideoStatus>> _videos = new Dictionary<string, Dictionary<string, VideoStatus>> ();
  /// <summary>
  /// Snapshot taken by MakeVideoListCopy before a refresh. After the rebuild, it shows which lists
  /// disappeared so that their folders can be erased.
  /// </summary>
  private Dictionary<string, Dictionary<string, VideoStatus>> _videosCopy = new Dictionary<string, Dictionary<string, VideoStatus>> ();
  
  // singleton
  static VideoManager _instance;
  /// <summary>
  /// Resolved lazily with FindObjectOfType when accessed before Awake has run. After Awake, it is
  /// the instance that survives scene loads.
  /// </summary>
  public static VideoManager Instance
  {
    get
    {
      if (_instance == null)
      {
        _instance = (VideoManager) FindObjectOfType (typeof(VideoManager));
      }
      return _instance;
    }
  } //Singleton
  
  void Awake ()
  {
    _instance = this;
    DontDestroyOnLoad (this);
    InitNotificationSystem ();
    _download3G = PlayerPrefs.GetInt (Download3GKey, 0) == 0 ? false : true;
  }

  /// <summary>
  /// True when free external space is under MEGA_BYTES_FOR_STREAM. It is used both to refuse
  /// download mode and to choose the default mode.
  /// </summary>
  bool ShouldUseStream ()
  {
    return StoragePlugin.GetExternalFreeMBSpace () < MEGA_BYTES_FOR_STREAM;
  }

  /// <summary>
  /// Turning download mode on with too little space shows a popup and leaves StreamVideos
  /// unchanged. It still fires OnStreamVideoChange so subscribers run just as they would after a
  /// change. In either case, the three buttons are refreshed afterward.
  /// </summary>
  public void ChangeStreamMode (bool useStream)
  {
    var changeToDownload = !useStream;
    if (changeToDownload && ShouldUseStream ()) {
      WindowsManager.Instance.ShowBlueAlert (string.Empty, LocationProvider.Instance.GetString (DownloadModeUnavailablePopupKey), null, "OK");
      OnStreamVideoChange.Invoke ();
    } else {
      StreamVideos = useStream;
    }
    RandomTvButton.Instance.Refresh();
    ShopCartButton.Instance.Refresh();
    GoPremiumButton.Instance.Refresh();
  }

  private List<PlaybackVideoData> _pbVideosData = new List<PlaybackVideoData> ();
  private int _startIndex;
  private bool _playVideoClicked;
  private bool _videoManagerReady;

  public bool VideoManagerReady
  {
    get { return _videoManagerReady; }
    set { _videoManagerReady = value; }
  }
  
  void Update ()
  {
  }

  public void SetupStreamFlag () {
    var heuristicVersionCode = PlayerPrefs.GetInt (RefreshStreamHeuristicKey, 0);
    // Only runs while the stored value is below 91. The end of this method writes the app version code
    // there, so once that code is 91 or more this branch is skipped on every later start and the
    // saved stream choice is kept.
    if (heuristicVersionCode < 91) {  // migração apenas
      var streamFlagSetted = PlayerPrefs.GetInt (StreamVideoKey, 0) == 1;
      var externalStorageUnder1gb = StoragePlugin.GetExternalFreeMBSpace () < 1000f;
      // The storage heuristic overrides whatever the user had stored. The old flag is read first,
      // above, so the migration can still be detected.
      StreamVideos = ShouldUseStream ();
      var changeToDownload = !StreamVideos;
      var migratedToDownload = streamFlagSetted && externalStorageUnder1gb && changeToDownload;
      if (migratedToDownload) {
        AnalyticsManager.Instance.LogEvent ("Migrated to Download");
      }
    } else {
      // Keeps the stored choice. Only when no choice has been stored does the storage heuristic
      // supply the default.
      StreamVideos = PlayerPrefs.GetInt (StreamVideoKey, ShouldUseStream () ? 1 : 0) == 1;
    }
    // Storing the running version code here is what keeps the migration branch above from running
    // again.
    var versionCode = PlatformUtils.GetVersionCode ();
    PlayerPrefs.SetInt (RefreshStreamHeuristicKey, versionCode);
    PlayerPrefs.Save ();
  }

  public void InitNotificationSystem()
  {
    _videoStateNotifications = new Dictionary<string, System.Action<int>>();
  }
  
  /// <summary>
  /// TryGetValue yields null for a new collection, and null plus a delegate is just that delegate.
  /// Subscribing the same callback twice makes it run twice.
  /// </summary>
  public void SubscribeVideoSatausNotification(string collectionId, System.Action<int> notificationCallback)
  {
    System.Action<int> callbacks;
    _videoStateNotifications.TryGetValue (collectionId, out callbacks);
    _videoStateNotifications[collectionId] = callbacks + notificationCallback;   
  }

  /// <summary>
  /// Throws KeyNotFoundException for a collection that was never subscribed. Removing the last
  /// callback leaves the key mapped to null.
  /// </summary>
  public void UnsubscribeVideoSatausNotification(string collectionId, System.Action<int> notificationCallback)
  {
    _videoStateNotifications[collectionId] -= notificationCallback;
  }
  
  /// <summary>
  /// Spaces are removed from the list id before it becomes a folder name. For example, list "My
  /// List" and video "42" with ".mp4" give InternalDataPath + "/Videos/MyList/42.mp4" and the same
  /// path under ExternalDataPath.
  /// </summary>
  private static void BuildBasePath (string characterId, string videoId, string extension, out string internalPath, out string externalPath)
  {
    string path = "/" + VideoFolder + "/" + characterId.Replace (" ", string.Empty);
    internalPath = StoragePlugin.InternalDataPath + path + "/" + videoId + extension;
    externalPath = StoragePlugin.ExternalDataPath + path + "/" + videoId + extension;
  }

  /// <summary>
  /// Returns whichever copy of the subtitle file exists, checking external first. If neither
  /// exists, it returns the external path.
  /// </summary>
  private static string GetSubtitlePath (string characterId, string videoId)
  {
    string internalPath, externalPath;   
    BuildBasePath (characterId, videoId, subTitleExtension, out internalPath, out externalPath);
    return GetExistingPathWithExtension (internalPath, externalPath, true);  
  }

  /// <summary>
  /// Encrypted videos default to the external path and plain ones to the internal path. Any file
  /// already on disk, under any of the extensions that GetExistingPath tries, takes priority over
  /// the default. This way a file saved with another extension or on the other storage is still
  /// found.
  /// </summary>
  public static string GetVideoPath (string characterId, string videoId, bool videoEncrypted)
  {    
    string path;
    string extension = videoEncrypted ? encryptedVideoExtension : unencryptedVideoExtension;
    string internalPath, externalPath;
    BuildBasePath (characterId, videoId, extension, out internalPath, out externalPath);
    path = videoEncrypted ? externalPath : internalPath;    
    string existingPath = GetExistingPath(internalPath, externalPath, videoEncrypted);
    if (!string.IsNullOrEmpty (existingPath))
    {      
      path = existingPath;
    }
    return path;
  }
  
  
  /// <summary>
  /// Checks the folder paths with FileExists, as GetExistingPathWithExtension does, and falls back
  /// to the external folder. EraseCharacterVideoFolder therefore gets the external location unless
  /// that check matches the internal one.
  /// </summary>
  private static string GetCharacterVideoFolder (string characterId)
  {    
    string path = "/" + VideoFolder + "/" + characterId.Replace (" ", string.Empty);
    string internalPath = StoragePlugin.InternalDataPath + path + "/";
    string externalPath = StoragePlugin.ExternalDataPath + path + "/";

    return GetExistingPathWithExtension (internalPath, externalPath, true);
  }

  /// <summary>
  /// Tries the caller's extension first, then ".mp4", ".mp3" and ".enc", and returns the first
  /// match. For each extension, external is checked before internal. It returns null when no file
  /// exists. For example, with ".enc" passed and only an internal "42.mp4" on disk, the second
  /// round finds the internal .mp4.
  /// </summary>
  private static string GetExistingPath (string internalPath, string externalPath, bool encrypted)
  {
    string existingPath = null;

    string extension = FileHelper.GetExtension (externalPath);
    string[] extensions = {extension, unencryptedVideoExtension, unencryptedAudioExtension, encryptedVideoExtension};

    foreach (var ext in extensions)
    {
      var alternativeInternalPath = FileHelper.ChangeExtension (internalPath, ext);
      var alternativeExternalPath = FileHelper.ChangeExtension (externalPath, ext);

      var result = GetExistingPathWithExtension (alternativeInternalPath, alternativeExternalPath);
      if (!string.IsNullOrEmpty (result))
      {
        existingPath = result;
        break;
      }
    }
    
    return existingPath; 
  }

  /// <summary>
  /// Checks external storage before internal. It returns null when neither file exists, unless
  /// externalDefault is set, in which case the external path is returned anyway.
  /// </summary>
  private static string GetExistingPathWithExtension (string internalPath, string externalPath, bool externalDefault = false)
  {
    string existingPath = null;

    if (FileHelper.FileExists (externalPath))
    {
      existingPath = externalPath;
    }
    else if (FileHelper.FileExists (internalPath))
    {
      existingPath = internalPath;
    }
    else if (externalDefault)
    {
      existingPath = externalPath;
    }

    return existingPath;
  }

  /// <summary>
  /// The copy must be taken before SetupCharactersVideosAsync clears _videos. Otherwise
  /// EraseVideosFromRemovedCharacters would have nothing to compare the rebuilt map against.
  /// </summary>
  public System.Collections.IEnumerator Refresh ()
  {
    MakeVideoListCopy ();

    yield return StartCoroutine (SetupCharactersVideosAsync ());
    
    EraseVideosFromRemovedCharacters ();
  }
  
  public void SetupCharactersVideos (System.Action onFinished = null)
  {
    StartCoroutine (SetupCharactersVideosAsync (onFinished));
  }

  /// <summary>
  /// Rebuilds the video states from every segment of the main JSON, so lists no segment holds
  /// any more drop out, then calls onFinished.
  /// </summary>
  private IEnumerator SetupCharactersVideosAsync (System.Action onFinished = null)
  {
    var controller = MainContentController.Instance;
    if (controller != null && controller.GetMainJsonData() != null)
    {
      // The clear runs only after the group data has loaded. Until then, readers keep seeing the
      // previous states. If the controller or main JSON is missing, nothing is cleared or loaded,
      // but onFinished still fires.
      yield return StartCoroutine(controller.WaitForVideoGroupLoad());
      _videos.Clear ();
      foreach (var segment in controller.GetMainJsonData().Segments)
      {
        yield return StartCoroutine(LoadSegment(segment, controller));
      }
    }
    onFinished.Fire ();
  }

  /// <summary>
  /// Public entry point for reloading a single segment by id. The entries of the segment's lists
  /// are replaced, and all other lists are left as they are.
  /// </summary>
  public IEnumerator LoadSegment(string segmentId)
  {
    var controller = MainContentController.Instance;
    var segment = controller.FindSegment(segmentId);    
    yield return StartCoroutine(LoadSegment(segment, controller));
  }

  /// <summary>
  /// Trial mode, free videos and subscription are read before the task starts. The loop inside
  /// ThreadedTask uses that snapshot, and the coroutine resumes only once WaitForComplete ends.
  /// </summary>
  private IEnumerator LoadSegment(MainJsonData.SegmentData segment, MainContentController controller)
  {    
    var isTrial = ScenarioManager.Instance.IsTrialMode();
    var freeVideos = ScenarioManager.Instance.GetFreeVideos();
    var videosLists = controller.GetListsData(segment);
    var subscribed = SubscriptionManager.Instance.Subscribed;
    var addCharacterVideos = new ThreadedTask(() =>
    {
      foreach (var videoList in videosLists)
      {
        AddCharacterVideos (videoList, freeVideos, isTrial, subscribed);
      }
    });
    yield return StartCoroutine(addCharacterVideos.WaitForComplete());
  }

  /// <summary>
  /// Replaces any previous entry for the list with an empty map, so a reload drops videos that are
  /// no longer in the list. BadgeManager is given the list before the loop, because GetVideoState
  /// is queried for each video inside it.
  /// </summary>
  private void AddCharacterVideos (VideoGroupData.ListData videosList, List<string> freeVideos, bool isTrial, bool subscribed)
  {
    try
    {
      _videos[videosList.Id] = new Dictionary<string, VideoStatus>();
      
      BadgeManager.AddCharacter (videosList.Id, videosList.VideoList.Videos, freeVideos, isTrial, subscribed);

      foreach (VideoListData.VideoData videoData in videosList.VideoList.Videos)
      {     
        // The list's map starts empty above, so this only skips a video id that appears again
        // later in the same list. The first occurrence keeps its status.
        if (_videos.ContainsKey(videosList.Id) 
        && _videos[videosList.Id].ContainsKey(videoData.Id))
        {
          continue;
        }
        VideoStatus status = new VideoStatus();       

        status.BadgeState = BadgeManager.GetVideoState (videosList.Id, videoData.Id);
        string videoPath = GetVideoPath (videosList.Id, videoData.Id, videoData.IsEncrypted());
        // A video counts as Downloaded only when a file exists at the path GetVideoPath resolves.
        // Every video that was downloading when the reload ran becomes Downloaded or Empty here.
        status.State = FileHelper.FileExists (videoPath) ? VideoState.Downloaded : VideoState.Empty;   
        status.VideoId = videoData.Id;

        _videos[videosList.Id][videoData.Id] = status;

      }

      CreateVideoListDirectory (videosList.Id);
    }
    catch (ItemNotFoundException e)
    {
      Debug.Log (e.Message);
    }
    catch (UnauthorizedAccessException e)
    {
      Debug.Log (e.Message);
      StoragePlugin.ForceInternalDataPath ();
    }
    catch (Exception e)
    {
      Debug.Log (e.Message);
    }
  }
  
  /// <summary>
  /// Creating the internal folder is not guarded, so a failure there propagates to the caller. Only
  /// an external failure triggers the fallback to Application.persistentDataPath.
  /// </summary>
  private void CreateVideoListDirectory (string videoListId)
  {
    string internalPath = StoragePlugin.InternalDataPath + "/" + VideoFolder + "/" + videoListId;
    FileHelper.CreateDirectoryIfNotExists (internalPath);

    try
    {
      string externalPath = StoragePlugin.ExternalDataPath + "/" + VideoFolder + "/" + videoListId;
      FileHelper.CreateDirectoryIfNotExists (externalPath);
    }
    catch (Exception e)
    {
      Debug.Log("[VideoManager] An error occurred while trying to access external storage. Fallback to internal storage. " + e.ToString());
	  StoragePlugin.SetPath(Application.persistentDataPath);
    }
  }

  //Aguarda a UI escondida
  IEnumerator hideUi()
  {
    yield return null;
  }

  public VideoState GetVideoStateById (string collectionId, string videoId)
  {
    if (_videos.ContainsKey(collectionId) && _videos[collectionId].ContainsKey(videoId))
      return _videos[collectionId][videoId].State;
    return VideoState.None;
  }

  /// <summary>
  /// Unknown videos give None. A Free badge is cleared for subscribers, and a Ready badge is kept
  /// only while IsVideoAvailable holds. For example, a Ready video that is no longer free, for a
  /// user who is not subscribed, shows None.
  /// </summary>
  public VideoBadgeInfo.BadgeState GetVideoBadgeStateById (string collectionId, VideoListData.VideoData video)
  {
    string videoId = video.Id;
    var state = VideoBadgeInfo.BadgeState.None;
    if (_videos.ContainsKey(collectionId) && _videos[collectionId].ContainsKey(videoId))
      state = _videos[collectionId][videoId].BadgeState;

    // fix do badge free
    if (state == VideoBadgeInfo.BadgeState.Free && SubscriptionManager.Instance.Subscribed) {
      state = VideoBadgeInfo.BadgeState.None;
    }

    if (state == VideoBadgeInfo.BadgeState.Ready)
    {
      state = IsVideoAvailable (video) ? VideoBadgeInfo.BadgeState.Ready : VideoBadgeInfo.BadgeState.None;
    }

    return state;
  }

  /// <summary>
  /// Priority is Ready, then Free, then New, and the loop stops at the first Ready video. For
  /// example, videos whose badges are New, Free and None give Free. A null list gives None.
  /// </summary>
  public VideoBadgeInfo.BadgeState GetGroupBadgeState(VideoGroupData.ListData listData)
  {
    VideoBadgeInfo.BadgeState state = VideoBadgeInfo.BadgeState.None;
    bool hasUnlockedVideo = false;
    bool hasFreeVideo = false;
    bool hasNewVideo = false;

    if (listData != null)
    {
      VideoListData listVideo = listData.VideoList;

      foreach(VideoListData.VideoData videoData in listVideo.Videos)
      {
        var badgeState = GetVideoBadgeStateById(listData.Id, videoData);
        switch(badgeState)
        {
        case VideoBadgeInfo.BadgeState.Free:
            // Set, not OR-ed. This only differs if Subscribed changes during the loop, and a Free
            // badge has already been cleared by GetVideoBadgeStateById when subscribed.
            hasFreeVideo = !SubscriptionManager.Instance.Subscribed;
          break;
        case VideoBadgeInfo.BadgeState.New:
          hasNewVideo = true;
          break;
        case VideoBadgeInfo.BadgeState.Ready:
          hasUnlockedVideo = true;

          break;
        default:
          break;
        }
        if (hasUnlockedVideo) break;
      }

      if (hasUnlockedVideo)
      {
        state = VideoBadgeInfo.BadgeState.Ready;
      }
      else if (hasFreeVideo)
      {
        state = VideoBadgeInfo.BadgeState.Free;
      }
      else if (hasNewVideo)
      {
        state = VideoBadgeInfo.BadgeState.New;
      }
    }

    return state;
  }

  /// <summary>
  /// Returns 0 for unknown videos. Otherwise it returns the Progress written on the shared
  /// VideoStatus during a download.
  /// </summary>
  public float GetVideoDownloadProgress (string collectionId, VideoListData.VideoData videoData)
  {
    if (_videos.ContainsKey(collectionId) && _videos[collectionId].ContainsKey(videoData.Id))
      return _videos[collectionId][videoData.Id].Progress;
    return 0;
  }

  /// <summary>
  /// Plays from disk when the map says Downloaded. Otherwise it streams when stream mode is on or
  /// the video is stream-only, and downloads in every other case. An index outside the list throws.
  /// </summary>
  public void PlayOrDownloadVideo (VideoGroupData.ListData listData, int videoIndex)
  {
    if (IsVideoDownloaded (listData, videoIndex))
    {
      PlayVideo (listData, videoIndex);
    } else 
    {
        VideoListData.VideoData videoData = listData.VideoList.Videos[videoIndex];
        if (videoData != null)
        {
          if (StreamVideos || videoData.IsStreamOnly ())
          {
            StreamVideo (listData, videoIndex);
          } else 
          {
            StartCoroutine (DownloadVideo (listData, videoIndex));
          }
        }
    }
  }
  
  public IEnumerator DownloadVideo (VideoGroupData.ListData listData, int videoIndex)
  {
    CreateVideoListDirectory (listData.Id);

    // The guards run in a fixed order: carrier data without 3G permission, the concurrency limit,
    // low memory, then no connection. Each one exits before the counter is incremented, so the
    // counter only includes downloads that actually started.
    if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork && !_download3G)
    {
      WindowsManager.Instance.ShowClickableInformationPopup (LocationProvider.Instance.GetString ("NoDataProviderEnabledText"), 3f, () =>
      {
        UrlSchemeManager.Instance.GetUrlSchemeCallback ("playkids://settings");
      }, true);
      yield break;
    }
    
    if (_numberOfDownloadingVideos >= MaximumVideoDownloadAllowed)
    {
      AudioManager.Instance.PlayIfUnique ("LupiSpeak03");
      yield break;  
    }

    if (!StoragePlugin.HasSufficientMemory ())
    {
      WindowsManager.Instance.ShowInformationPopup (LocationProvider.Instance.GetString ("LowMemoryMessageKey"), 10f);
      AudioManager.Instance.Play("AlertLowMemory", false);
      yield break;
    }

    if (!PlatformUtils.IsConnected ())
    {
      AudioManager.Instance.Stop ("LupiSpeak01");
      AudioManager.Instance.Stop ("LupiSpeak02");
      AudioManager.Instance.Stop ("LupiSpeak04");
      AudioManager.Instance.PlayIfDifferent ("LupiSpeak05");
      yield break;
    }

    // Checked before this video is marked Downloading. So the second voice line plays only when
    // another video of the same list is already downloading.
    if (DownloadingVideo (listData))
    {
      AudioManager.Instance.PlayIfUnique("LupiSpeak02");
    }
    else
    {
      AudioManager.Instance.PlayIfUnique("LupiSpeak01");
    }

    if (AudioManager.Instance != null)
    {
      AudioManager.Instance.Play("Select", false);
    }

    VideoListData.VideoData videoData = listData.VideoList.Videos[videoIndex];
    // Throws KeyNotFoundException if the list or video is not in the map. This is why the map must
    // be loaded before downloads start.
    VideoStatus status = _videos[listData.Id][videoData.Id];
    status.State = VideoState.Downloading;
    status.Progress = 0;
    _numberOfDownloadingVideos++;
    int totalVideoSize = 0;
    // Resumes only after both the subtitle download, if any, and the video download have finished.
    // The lambda receives the size reported for the video file only.
    yield return StartCoroutine (DownloadVideoAndSubtitles(listData, videoIndex, status, value => totalVideoSize = value));
    totalVideoSize = totalVideoSize / 1024; // convert to mb size

    _numberOfDownloadingVideos--;
    
    // The state is read from the shared status after DownloadManager has finished with it. Empty
    // here means the download did not complete, and a failure line is played.
    if (status.State == VideoState.Empty)
    {
      AudioManager.Instance.Stop ("LupiSpeak01");
      AudioManager.Instance.Stop ("LupiSpeak02");
      AudioManager.Instance.Stop ("LupiSpeak05");

      AudioManager.Instance.PlayIfDifferent("LupiSpeak04");
    }
    
    if (status.State == VideoState.Downloaded)
    {
      status.BadgeState = VideoBadgeInfo.BadgeState.Ready;
      BadgeManager.SetVideoState (listData.Id, videoData.Id, VideoBadgeInfo.BadgeState.Ready);

      // Enabling the random TV button waits frame by frame until WorldManager reports the drag
      // released.
      while (!WorldManager.DragReleased)
      {
        yield return null;
      }

      RandomTvButton randomTvButton = RandomTvButton.Instance;
      if (randomTvButton != null)
      {
        randomTvButton.Enable ();
      }
    }    
  }
  
  /// <summary>
  /// The subtitle is fetched first, with the same URL and local path but the ".srt" extension. Null
  /// status and size callback are passed, so progress and size reflect only the video download that
  /// follows.
  /// </summary>
  public IEnumerator DownloadVideoAndSubtitles(VideoGroupData.ListData listData, int videoIndex, VideoStatus status, Action<int> sizeResult)
  {
    VideoListData.VideoData videoData = listData.VideoList.Videos[videoIndex];
    string videoUrl = videoData.GetCurrentQualityUrl ();
    string localPath = GetVideoPath (listData.Id, videoData.Id, videoData.IsEncrypted());

    if (videoData.HasClosedCaption)
    {
      yield return StartCoroutine (DownloadManager.Instance.DownloadContent (videoUrl, localPath, null, null, subTitleExtension));
    } 
    
    string videoExtension = videoData.IsEncrypted()? encryptedVideoExtension: unencryptedVideoExtension;
    yield return StartCoroutine (DownloadManager.Instance.DownloadContent (videoUrl, localPath, status, sizeResult, videoExtension));
  }
  
  /// <summary>
  /// Plays a failure line when offline or when InvokeVideoPlayer finds no playable video in the
  /// list.
  /// </summary>
  public void StreamVideo (VideoGroupData.ListData listData, int videoIndex)
  {
    bool videoNotFound = false;
    if (PlatformUtils.IsConnected ())
    {
      if (!InvokeVideoPlayer (listData, videoIndex))
      {
        videoNotFound = true;
      }
    }
    else
    {
      videoNotFound = true;
    }

    if (videoNotFound)
    {
      AudioManager.Instance.Stop ("LupiSpeak01");
      AudioManager.Instance.Stop ("LupiSpeak02");

      AudioManager.Instance.PlayIfDifferent("LupiSpeak09");
    }
  }

  /// <summary>
  /// After the file is resolved, a Ready badge is consumed. It becomes Free for users who are not
  /// subscribed and None for subscribers, both in the map and in BadgeManager. Badge errors are
  /// logged and do not stop playback.
  /// </summary>
  public void PlayVideo (VideoGroupData.ListData listData, int videoIndex)
  {
    bool videoNotFound = false;
    string path = string.Empty;
    try
    {
      var videoId = listData.VideoList.Videos[videoIndex].Id;
      var videoEncrypted = listData.VideoList.Videos[videoIndex].IsEncrypted();
      path = VideoManager.GetVideoPath(listData.Id, videoId, videoEncrypted);
    }
    catch (Exception e)
    {
      videoNotFound = true;
      Debug.LogError(e.ToString());
    }

    bool fileExist = FileHelper.FileExists (path);
    
    try
    {
      string videoId = listData.VideoList.Videos [videoIndex].Id;
      VideoBadgeInfo.BadgeState state = BadgeManager.GetVideoState (listData.Id, videoId);
      
      if (fileExist && state == VideoBadgeInfo.BadgeState.Ready) {
        if (!SubscriptionManager.Instance.Subscribed) {
          _videos[listData.Id][videoId].BadgeState = VideoBadgeInfo.BadgeState.Free;
          BadgeManager.SetVideoState (listData.Id, videoId, VideoBadgeInfo.BadgeState.Free);
        }
        else{
          _videos[listData.Id][videoId].BadgeState = VideoBadgeInfo.BadgeState.None; 
          BadgeManager.SetVideoState (listData.Id, videoId, VideoBadgeInfo.BadgeState.None);
        } 
      }
    }
    catch (Exception e)
    {
      Debug.LogError(e.ToString());
    }

    // Short-circuit: the native player is invoked only when the file exists. If either step fails,
    // a failure line plays.
    videoNotFound = !fileExist || !InvokeVideoPlayer (listData, videoIndex);
      
    if (videoNotFound)
    {
      AudioManager.Instance.Stop ("LupiSpeak01");
      AudioManager.Instance.Stop ("LupiSpeak02");

      AudioManager.Instance.PlayIfDifferent("LupiSpeak04");
    }
  }

  /// <summary>
  /// Sends the whole list as a playlist, not just the clicked video. Videos that are unavailable,
  /// or not downloaded while streaming does not apply, are skipped. For example, with videos 0 to
  /// 4, where 1 is unavailable, and video 3 clicked, the playlist is 0, 2, 3, 4 and the start index
  /// is 2. If the clicked video is skipped, playback starts at 0.
  /// </summary>
  private bool InvokeVideoPlayer (VideoGroupData.ListData listData, int videoIndex)
  {
    List<PlaybackVideoData> pbVideosData = new List<PlaybackVideoData>();
    int actualIndex = 0;
    
    for (int i = 0; i < listData.VideoList.Videos.Count; i++) 
    {
      VideoListData.VideoData videoData = listData.VideoList.Videos [i];     
      bool streamVideo = StreamVideos;
      if (videoData.IsStreamOnly ())
      {
        streamVideo = true;
      }

      // only videos and player have same condition
      if (!IsVideoAvailable(videoData))
      {
        continue;
      }

      if ((!streamVideo && !IsVideoDownloaded (listData, i)))
      {
        continue;
      }
      // IsStream is set for every video without a local file, so the native player streams it from
      // Url rather than reading Path.
      PlaybackVideoData playbackVideoData = new PlaybackVideoData (listData.Id, videoData, !IsVideoDownloaded (listData, i));
      pbVideosData.Add (playbackVideoData);

      if (i == videoIndex)
      {
        int playbackIndex = pbVideosData.Count - 1;
        actualIndex = Mathf.Max(playbackIndex, 0);
      }
    }

    // Returns true even when Play ignores the request because an earlier one is still waiting on
    // its audio.
    if (pbVideosData != null && pbVideosData.Count >= 1) 
    {
      AnalyticsManager.Instance.WatchedCharacter();
      Play(pbVideosData, actualIndex, AnalyticsManager.VideoOrigin, "Confirm");
    }
    else
    {
      return false;
    }

    return true;
  }

  public bool IsVideoDownloaded (string listDataId, VideoListData.VideoData videoData)
  {
    if (_videos.ContainsKey (listDataId) && _videos [listDataId].ContainsKey (videoData.Id))
    {
      VideoStatus status = _videos [listDataId] [videoData.Id];
      return status.State == VideoState.Downloaded;
    }
    
    return false;
  }

  private bool IsVideoDownloaded (VideoGroupData.ListData listData, int videoIndex)
  {
    VideoListData.VideoData videoData = listData.VideoList.Videos [videoIndex];
    return IsVideoDownloaded (listData.Id, videoData);
  }
  

  // Botão de EraseAll
  public void EraseAllVideos ()
  {
    //Cancela os downloads
    DownloadManager.Instance.StopAllContentDownloads ();
    // remove recurvisamente folders
    string internalPath = StoragePlugin.InternalDataPath + "/" + VideoFolder;
    string externalPath = StoragePlugin.ExternalDataPath + "/" + VideoFolder;
    Debug.Log (string.Format ("[ERASE ALL VIDEOS] ERASING VIDEOS: \n-Internal: {0}\n-External: {1}", internalPath, externalPath));
    
    EraseFolder (internalPath);
    
    EraseFolder (externalPath);

    ChangeAllCharacterStatusToEmpty ();
  }

  
  /// <summary>
  /// Deletes recursively. Any exception, including a folder that does not exist, is logged as a
  /// warning and not rethrown.
  /// </summary>
  public void EraseFolder (string folderPath)
  {
    try
    {
      Directory.Delete (folderPath, true);
    }
    catch (Exception exc)
    {
      Debug.LogWarning ("[VideoManager] Warning: try to delete " + exc.Message);
    }
  }

  public void ChangeAllCharacterStatusToEmpty ()
  {
    // Coloca todos os estados de download para vazio
    foreach (string charKey in _videos.Keys)
    {
      foreach (VideoStatus vidStatus in _videos [charKey].Values)
      {
        vidStatus.State = VideoState.Empty;
      }
    }
  }
  
  /// <summary>
  /// Counts the outer keys of _videos, which are the lists loaded, not the videos inside them.
  /// </summary>
  public int GetNumberOfVideos ()
  {
    return _videos.Count;
  }

  /// <summary>
  /// Receives the snapshot map because the removed list is no longer in _videos. Statuses become
  /// Empty only when DownloadManager reports that the folder was erased.
  /// </summary>
  private void EraseCharacterVideoFolder (string characterId, Dictionary<string, Dictionary<string, VideoStatus>> videos)
  {
    string path = GetCharacterVideoFolder (characterId);
    if (DownloadManager.Instance.EraseFolder (path))
    {
      foreach (VideoStatus videoStatus in videos[characterId].Values)
      {
        videoStatus.State = VideoState.Empty;
      }
    }
  }

  /// <summary>
  /// Only entries in the Downloaded state are touched. The state becomes Empty only if the delete
  /// call does not throw.
  /// </summary>
  private void EraseVideo (string characterId, string videoId, Dictionary<string, Dictionary<string, VideoStatus>> videos, bool videoCrypt)
  {
    if (_videos != null && _videos.ContainsKey (characterId) && _videos[characterId].ContainsKey (videoId))
    {
      VideoStatus videoStatus = videos [characterId][videoId];
      if (videoStatus.State == VideoState.Downloaded)
      {
        string path = GetVideoPath (characterId, videoId, videoCrypt);
        // cut file's name
        path = path.Substring (0, path.LastIndexOf ('/') + 1);
        try
        {
          FileHelper.DeleteFile (path);
          videoStatus.State = VideoState.Empty;
        }
        catch (Exception)
        {
          Debug.LogWarning ("Could not delete the file: " + path);
        }
      }
    }
    else
    {
      Debug.LogWarning ("Element not found in data: " + videoId + " (" + characterId + ")");
    }
  }

  /// <summary>
  /// New inner maps are created, but they hold the same VideoStatus objects. A state change made
  /// through the copy is therefore also seen through _videos for lists that are still loaded.
  /// </summary>
  public void MakeVideoListCopy ()
  {
    _videosCopy.Clear ();
    foreach (string charId in _videos.Keys)
    {
      _videosCopy [charId] = new Dictionary<string, VideoStatus> ();
      foreach (string videoId in _videos [charId].Keys)
      {
        _videosCopy [charId] [videoId] = _videos [charId] [videoId];
      }
    }
  }

  /// <summary>
  /// A list in the snapshot but missing from the rebuilt map has left every segment. Its removal is
  /// logged to analytics and its folder is erased.
  /// </summary>
  public void EraseVideosFromRemovedCharacters ()
  {
    foreach (string charId in _videosCopy.Keys)
    {
      if (!_videos.ContainsKey (charId))
      {
        Dictionary<string, string> dataDict = new Dictionary<string, string> ();
        dataDict.Add("Character", charId);
        AnalyticsManager.Instance.LogEvent ("Character Videos Deleted", dataDict, 1, true);
        EraseCharacterVideoFolder (charId, _videosCopy);
      }
    }
  }

  /// <summary>
  /// True only when the group's Consumption is exactly "stream". Lookup errors are logged and give
  /// false.
  /// </summary>
  public bool IsGroupStreamOnly (string groupId)
  {
    try
    {
      return MainContentController.Instance.GetGroupData (groupId).Consumption == "stream";
    }
    catch (Exception e)
    {
      Debug.LogError (e.ToString());
    }

    return false;
  }

  /// <summary>
  /// Requires stream mode or a stream-only video. Given that, it also requires the video to be
  /// available or any subscription type other than None.
  /// </summary>
  public bool IsVideoAvailableForStream (VideoListData.VideoData video)
  {
    if (StreamVideos || video.IsStreamOnly ())
    {
      if (IsVideoAvailable (video) || SubscriptionManager.Instance.CurrentSubscriptionType != SubscriptionType.None)
      {
        return true;
      }
    }
    return false;
  }
  
  /// <summary>
  /// A video is a candidate when it is playable and either downloaded or stream mode is on. It is
  /// marked as a stream when it is not downloaded. The list is shuffled, and the callback runs
  /// before this method returns, which PlayRandom relies on.
  /// </summary>
  public void GetVideosInfoRandom (Action<List<VideosInfoRandom>> OnFinished)
  {
    List<VideosInfoRandom> videosList = new List<VideosInfoRandom> ();
    
    bool connected = Syvelix.BravaVo.PlatformUtils.IsConnected ();

    foreach (string charId in _videos.Keys)
    {
      var listData = MainContentController.Instance.FindCharacterList (charId);
      
      for (int videoIndex = 0; videoIndex < listData.VideoList.Videos.Count; videoIndex++)
      {
        VideoListData.VideoData video = listData.VideoList.Videos [videoIndex];
        if (IsVideoAvailable (video) || IsVideoAvailableForStream (video))
        {
          
          // Promo on Stream Mode
          bool showStreamForNotDowladedVideo = StreamVideos;

          if (_videos [charId] [video.Id].State == VideoState.Downloaded || showStreamForNotDowladedVideo) // Download or Stream flag
          {
            VideosInfoRandom videosInfoRandom = new VideosInfoRandom ();
            videosInfoRandom.listData = listData;
            videosInfoRandom.videoIndex = videoIndex;
            videosInfoRandom.isStream = _videos [charId] [video.Id].State != VideoState.Downloaded;
            videosList.Add(videosInfoRandom);
          }
        }
      }
    }

    videosList.Shuffle ();
    OnFinished.Invoke (videosList);
  }

  /// <summary>
  /// Null gives false. Otherwise a subscription, a scenario-free id or the video's own IsFree flag
  /// unlocks it, and ShouldBlockVideo overrides all three.
  /// </summary>
  public bool IsVideoAvailable(VideoListData.VideoData video)
  {
    if (video == null)
      return false;

    return (SubscriptionManager.Instance.Subscribed ||
        ScenarioManager.Instance.IsVideoFree (video.Id) ||
        video.IsFree) &&
        !ScenarioManager.Instance.ShouldBlockVideo ();
  }
  
  /// <summary>
  /// Since &amp;&amp; binds tighter than ||, a video counts when it is downloaded, or when stream
  /// mode is on and the device is connected. If an error occurs partway through, the count reached
  /// so far is returned.
  /// </summary>
  public int GetAvailableVideosCount ()
  {
    int count = 0;
    bool connected = PlatformUtils.IsConnected ();
    try
    {
      foreach (string charId in _videos.Keys)
      {
        VideoGroupData.ListData listData = MainContentController.Instance.FindCharacterList (charId);
        foreach (VideoListData.VideoData video in listData.VideoList.Videos)
        {
          if (IsVideoAvailable (video) || IsVideoAvailableForStream(video))
          {
            if (_videos [charId] [video.Id].State == VideoState.Downloaded || StreamVideos && connected)
            {
              count++;
            }
          }
        }
      }
    }
    catch (Exception e)
    {
      Debug.LogWarning (e.Message);
    }
    return count;
  }

  // O grupo é desbloqueado caso exista um video liberado
  public bool HasVideoUnlockedInGroup (string groupId)  
  {
    bool hasVideoUnlocked = false;

    try
    {
      VideoGroupData.ListData listData = MainContentController.Instance.FindCharacterList (groupId);
      foreach (VideoListData.VideoData video in listData.VideoList.Videos)
      {
        if (IsVideoAvailable (video))
        {
          hasVideoUnlocked = true;
          break;
        }
      }
    }
    catch (Exception e)
    {
      Debug.LogWarning (e.Message);
    }

    return hasVideoUnlocked;
  }

  /// <summary>
  /// Rechecks the disk only for available videos, and the others keep their previous state. The
  /// .enc base path is used, but GetExistingPath also tries the other extensions, so plain files
  /// are found too.
  /// </summary>
  public void UpdateVideosState ()
  {
    foreach (string listDataId in _videos.Keys)
    {
      VideoGroupData.GroupData groupData = MainContentController.Instance.GetGroupDataByVideoList (listDataId);
      VideoListData listData = groupData.GetVideoList (listDataId);

      for (int j = 0; j < listData.Videos.Count; j++)
      {
        VideoListData.VideoData videoData = listData.Videos [j];
        if (IsVideoAvailable (videoData))
        {
          string internalPath, externalPath;
          BuildBasePath (listDataId, videoData.Id, encryptedVideoExtension, out internalPath, out externalPath);
          string existingPath = GetExistingPath (internalPath, externalPath, videoData.IsEncrypted());
          if (!String.IsNullOrEmpty (existingPath))
          {
            _videos [listDataId] [videoData.Id].State = VideoState.Downloaded;
          }
          else
          {
            _videos [listDataId] [videoData.Id].State = VideoState.Empty;
          }
        }
      }
    }
  }
  
  
  public bool HasAvailableVideos ()
  {
    return GetAvailableVideosCount () > 0;
  }

  /// <summary>
  /// One random-play candidate, located by its list and its index in that list. isStream is true
  /// when the video has no local file.
  /// </summary>
  public class VideosInfoRandom
  {
    public VideoGroupData.ListData listData;
    public int videoIndex;
    public bool isStream;
  }

  /// <summary>
  /// Takes at most the first 50 entries of the shuffled candidates and starts at index 0. If there
  /// are none, a failure line plays instead.
  /// </summary>
  public void PlayRandom ()
  {
    List<VideosInfoRandom> videosList = null;
    Instance.GetVideosInfoRandom (value => videosList = value);

    List<PlaybackVideoData> pbVideosData = new List<PlaybackVideoData> ();
    int count = 0;
    foreach (VideosInfoRandom videosInfoRandom in videosList) {
      if (count < 50) {
        VideoListData.VideoData videoData = videosInfoRandom.listData.VideoList.Videos [videosInfoRandom.videoIndex];
        PlaybackVideoData playbackVideoData = new PlaybackVideoData (videosInfoRandom.listData.Id, videoData, videosInfoRandom.isStream);
        pbVideosData.Add (playbackVideoData);
      } else {
          break;
      }
      count++;
    }

    if (pbVideosData.Count > 0)
    {
      Play(pbVideosData, 0, "TV Mode", "ClickTv");
    }
    else
    {
      AudioManager.Instance.PlayIfUnique("LupiSpeak09");
    }
  }

  /// <summary>
  /// The flag drops new requests while one is waiting for its audio cue. The data is kept in fields
  /// because the audio callback only receives an id. Without that audio clip, playback starts at
  /// once.
  /// </summary>
  private void Play (List<PlaybackVideoData> pbVideosData, int startIndex, string videoSource, string audioName)
  {
    if (_playVideoClicked) { return; }
    _videoSource = videoSource;
    _playVideoClicked = true;
    _pbVideosData = pbVideosData;
    _startIndex = startIndex;
    if ((AudioManager.Instance != null) && (AudioManager.Instance.GetAudioDataById(audioName) != null)) {
      AudioManager.Instance.Play (audioName, PlayCallback, false);
    } else {
      PlayVideo ();
    }
  }

  /// <summary>
  /// The audio id is ignored. The finished cue only triggers the stored playback request.
  /// </summary>
  private void PlayCallback (string id)
  {
    PlayVideo ();
  }

  private void PlayVideo ()
  {
    // NOTE: ESSA CHAMADA É POR TODOS OS CAMINHOS QUE A REQUEST É EXECUTADA. VER ANTES DE EDITAR
    SceneManager.Instance.LogAppNavigation (SceneData.SceneCategory.VideoPlayer);
    // Cleared before anything else, so a later Play call is accepted even if this playlist turns
    // out to be empty.
    _playVideoClicked = false;
    if (_pbVideosData != null && _pbVideosData.Count > 0)
    {
      // Both preferences default to 0 when not set. They are passed to the native player as ints.
      int autoRepeat = PlayerPrefs.GetInt ("auto_repeat", 0);
      int babyMode = PlayerPrefs.GetInt ("baby_mode", 0);

      // The activity is fetched fresh on every play into a local variable, separate from the
      // static field. Every video is queued first, and then playback starts at _startIndex.
      using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
      {
        AndroidJavaObject activityInstance = null;
        activityInstance = unityPlayerClass.GetStatic<AndroidJavaObject> ("currentActivity");
        SceneManager.Instance.DontReturnToWorld = true;
        for (int i = 0; i < _pbVideosData.Count; i++)
        {
          PlaybackVideoData pbVideoData = _pbVideosData [i];
          NativeAddVideoToPlayList (activityInstance, pbVideoData.GroupId, pbVideoData.GroupName, pbVideoData.VideoId, pbVideoData.VideoName, pbVideoData.Url, pbVideoData.Path, pbVideoData.HasSubtitle, pbVideoData.IsStream, pbVideoData.IsNewVideo, pbVideoData.VideoType, _videoSource);
        }
        NativePlayVideo (activityInstance, autoRepeat, babyMode, _startIndex);
      }
    }
  }

  /// <summary>
  /// The order and types of the argument array must match the parameters of the activity's
  /// addVideoToPlayList method, or the Android call fails. When there is no activity, as outside
  /// Android, the values are logged instead.
  /// </summary>
  private void NativeAddVideoToPlayList (AndroidJavaObject activityInstance, string characterId, string groupName, string videoId, string videoName, string url, string path, bool hasSubtitle, bool isStream, bool isNewVideo, string videoType, string videoSource)
  {
    if (activityInstance != null)
    {
      activityInstance.Call ("addVideoToPlayList", new object[] { characterId, groupName, videoId, videoName, url, path, hasSubtitle, isStream, isNewVideo, videoType, videoSource });
    }
    else
    {
      Debug.Log ("characterId: " + characterId);
      Debug.Log ("groupName: " + groupName);
      Debug.Log ("videoId: " + videoId);
      Debug.Log ("videoName: " + videoName);
      Debug.Log ("url: " + url);
      Debug.Log ("path: " + path);
      Debug.Log ("hasSubtitle: " + hasSubtitle);
      Debug.Log ("isStream: " + isStream);
      Debug.Log ("isNewVideo: " + isNewVideo);
      Debug.Log ("videoType: " + videoType);
      Debug.Log ("videoSource: " + videoSource);
    }
  }

  /// <summary>
  /// PauseReason is set before the native player takes over. When the app resumes,
  /// OnApplicationPause then skips StoragePlugin.UpdatePath.
  /// </summary>
  private void NativePlayVideo (AndroidJavaObject activityInstance, int autoRepeat, int babyMode, int startIndex)
  {
    if (activityInstance != null)
    {
      SceneManager.Instance.PauseReason = SceneManager.PauseStatus.VideoPlayer;
      activityInstance.Call ("playVideo", new object[] { autoRepeat, babyMode, startIndex });
    }
    else
    {
      Debug.Log ("PlayVideo");
    }
  }

  /// <summary>
  /// Waits half a second, then tells the current activity to switch the video screen to normal. The
  /// activity is stored in the static field.
  /// </summary>
  private IEnumerator WaitAndOpenVideoScreen ()
  {
    yield return new WaitForSeconds (0.5f);

    //Chama a activity que ele tem que exibir para abrir o overlay
    using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
    {
      activityInstance = unityPlayerClass.GetStatic<AndroidJavaObject> ("currentActivity");
      activityInstance.Call ("setVideoScreenNormal");
    }
  }
  
  /// <summary>
  /// playingVideo mirrors the pause state. On resume, storage paths are refreshed only when the
  /// pause reason is Ordinary, not after returning from the video player.
  /// </summary>
  void OnApplicationPause (bool pauseStatus)
  {
    if (pauseStatus)
    {
      playingVideo = true;  
    }
    else
    {
      playingVideo = false;
      
      if (SceneManager.Instance.PauseReason == SceneManager.PauseStatus.Ordinary)
      {
        StoragePlugin.UpdatePath();
      }
    }
  }

  /// <summary>
  /// True when any video of the list is Downloading. It throws if the list or one of its videos is
  /// missing from the map.
  /// </summary>
  private bool DownloadingVideo (VideoGroupData.ListData listData)
  {
    for (int i = 0; i < listData.VideoList.Videos.Count; i++)
    {
      VideoListData.VideoData videoData = listData.VideoList.Videos [i];
      if (_videos [listData.Id] [videoData.Id].State == VideoState.Downloading)
      {
        return true;
      }
    }
    
    return false;
  }
}
