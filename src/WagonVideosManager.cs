/*
 * Runs the video wagon screen for the character held in the static CurrentCharacter. The
 * AWagonManager base drives the lifecycle through overrides: ConfigureWagon sizes the box array
 * and positions the shelf, CreateBoxes lays boxes out in two rows, GetThumbs and GetBanner load
 * images, InitializeWagon starts refresh coroutines and popups, and CleanupWagon tears everything
 * down. OnEnable and OnDisable pair up listeners for the day cycle, badges and subscription
 * unlocks. Box taps arrive in PlayVideo, which plays, downloads or opens the subscription flow. An
 * Elvivo group swaps the normal banner for an alternate banner and background and shifts the
 * shelf.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Syvelix.BravaVo;
using UnityEngine;

public class WagonVideosManager : AWagonManager
{
    private const string TutorialDownloadKey = "TutorialDownload";
    private const string TutorialStreamingKey = "TutorialStreaming";
    /// <summary>
    /// Singleton slot set in Awake and cleared in OnDestroy; Instance fills it lazily through
    /// FindObjectOfType if it is read while empty.
    /// </summary>
    private static WagonVideosManager _instance;
    public VideoBoxController _videoBoxPrefab;

    private Vector3 _bannerLocationVector;

    public UITexture _bannerLocation;
    /// <summary>
    /// Must be set before the wagon is enabled, since OnEnable, ConfigureWagon and the coroutines
    /// all read its Id and VideoList.
    /// </summary>
    public static VideoGroupData.ListData CurrentCharacter { get; set; }
    public Texture2D _tumbsMask;
    public Shader _shaderTumb;

    public GameObject _head;
    public GameObject _tail;
    public GameObject _specialOfferButton;

    protected override string ThumbsFolder
    {
        get { return "Thumbs"; }
    }

    protected override string ItemPrefix
    {
        get { return "Thumb_"; }
    }

    /// <summary>
    /// Extra x shift added to the shelf in ConfigureWagon: 100 for an Elvivo wagon, 0 otherwise.
    /// </summary>
    private float _shelfX;

    private GameObject _elvivo;
    private GameObject _elvivoBackground;
    /// <summary>
    /// Keeps the wagon sound to one play per visit; GoBack clears it.
    /// </summary>
    private bool _elvivoSoundPlayed;
    private VideoBoxController[] _videoBoxController;
    /// <summary>
    /// When set, GoBack returns to the video group wagon instead of the world scene.
    /// </summary>
    private static string[] _videoList;

    public static string[] VideoList
    {
        get { return _videoList; }
        set { _videoList = value; }
    }

    public static WagonVideosManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = (WagonVideosManager) FindObjectOfType(typeof(WagonVideosManager));

            return _instance;
        }
    }

    #region Monobehaviour

    protected override void Awake()
    {
        _instance = this;
        base.Awake();
    }

    void OnEnable()
    {
        InitElvivoBanner();
        RefreshSpacialOfferButtonEnableStatus();
        DayCycleManager.RegisterWorldTimeListener(this);

        // Badges are refreshed through UpdateBadges, which waits for loading before touching the
        // boxes.
        BadgeManager.notifyUpdateWagonFlag += UpdateBadges;

        if(SubscriptionManager.Instance != null)
        {
            // Re-evaluates the offer button whenever a subscription unlock is reported.
            SubscriptionManager.Instance.RegisterNotifyUnlock(RefreshSpacialOfferButtonEnableStatus);
        }
    }

    private bool IsElvivoWagon()
    {
        // Needs CurrentCharacter set and at least one segment for the group; only the first
        // segment's type decides.
        VideoGroupData.GroupData targetGroup = MainContentController.Instance.GetGroupDataByVideoList(CurrentCharacter.Id);
        List<MainJsonData.SegmentData> segments = MainContentController.Instance.FindSegmentsByGroupId(targetGroup.Id);
        return segments[0].Type == MainJsonData.SegmentData.SegmentType.elvivo;
    }

    private void InitElvivoBanner() 
    {
        if (IsElvivoWagon())
        {
            if (!_elvivoSoundPlayed)
            {
                // The flag is set before playing, so re-enabling the wagon does not replay the
                // sound; OnDisable stops it.
                _elvivoSoundPlayed = true;
                AudioManager.Instance.Play("ElvivoWagon");
            }
            _shelfX = 100f;
            GameObject elvivo = Resources.Load("ElvivoBanner") as GameObject;
            GameObject background = Resources.Load("ElvivoBackground") as GameObject;

            // Both prefabs are loaded from Resources and parented under _root with unit scale;
            // DestroyElvivoBanner destroys these instances during cleanup.
            _elvivo = Instantiate(elvivo);
            _elvivo.transform.SetParent(_root.transform);
            _elvivo.transform.localScale = Vector3.one;

            _elvivoBackground = Instantiate(background);
            _elvivoBackground.transform.SetParent(_root.transform);
            _elvivoBackground.transform.localScale = Vector3.one;

            // The normal banner's parent is hidden while the reading-club banner is shown, and
            // DestroyElvivoBanner turns it back on.
            _bannerLocation.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            _shelfX = 0f;
            _bannerLocation.transform.parent.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Returns true only when it opened a tutorial popup, which makes InitializeWagon skip the
    /// information popup. The streaming and download tutorials are each shown at most once, tracked
    /// by separate PlayerPrefs keys. They appear only for a non-Elvivo group that has an unlocked
    /// video.
    /// </summary>
    private bool ShowTutorial()
    {
        if(IsElvivoWagon())
        {
            return false;
        }

        var groupData = MainContentController.Instance.GetGroupDataByVideoList(CurrentCharacter.Id);

        if (VideoManager.Instance.HasVideoUnlockedInGroup(groupData.Id))
        {
            // Streaming applies when streaming is on globally or the group is stream-only;
            // otherwise the download tutorial is the candidate.
            if (VideoManager.Instance.StreamVideos || (groupData != null && VideoManager.Instance.IsGroupStreamOnly(groupData.Id)))
            {
                VideoManager.Instance.HasAvailableVideos();
                if (PlayerPrefs.GetInt(TutorialStreamingKey, 0) == 0)
                {
                    // The key is stored and saved before the popup opens, so the tutorial will not
                    // show again even if the app stops now.
                    PlayerPrefs.SetInt(TutorialStreamingKey, 1);
                    PlayerPrefs.Save();
                    WindowsManager.Instance.ShowVideoWagonStreamingTutorialPopup();
                    return true;
                }
            }
            else if (PlayerPrefs.GetInt(TutorialDownloadKey, 0) == 0)
            {
                PlayerPrefs.SetInt(TutorialDownloadKey, 1);
                PlayerPrefs.Save();
                WindowsManager.Instance.ShowVideoWagonDownloadTutorialPopup();
                return true;
            }
        }

        return false;
    }

    void OnDisable()
    {
        DayCycleManager.UnregisterWorldTimeListener(this);

        BadgeManager.notifyUpdateWagonFlag -= UpdateBadges;

        // Stops the wagon sound whether or not it was started.
        AudioManager.Instance.Stop("ElvivoWagon");
        if(SubscriptionManager.Instance != null)
        {
            SubscriptionManager.Instance.UnregisterNotifyUnlock(RefreshSpacialOfferButtonEnableStatus);
        }
    }

    void OnDestroy()
    {
        // Clears the singleton so Instance searches again instead of returning this destroyed
        // object.
        _instance = null;

        _backButton.TouchNotification -= GoBack;
        StopAllCoroutines();
    }

    #endregion

    protected override void CleanupWagon()
    {
        // The CleanupWagon method seems to be called AFTER the destruction of the object!
        // Thejs may cause issues on the game. To prevent that, we can guarantee that for the Videos wagon, no coroutine will be launched after the CleanupWagon().
        StopAllCoroutines();

        // Expects the array from ConfigureWagon; each box is detached from PlayVideo before the
        // array is dropped.
        if (_videoBoxController.Length > 0)
        {
            foreach (var videoBoxController in _videoBoxController)
            {
                if (videoBoxController.PlayVideo != null)
                    videoBoxController.PlayVideo -= PlayVideo;
            }
        }
        _videoBoxController = null;
        base.CleanupWagon();

        // The banner texture was loaded at runtime by GetBanner's callback, so it is destroyed
        // here and the banner hidden. UnloadUnusedAssets then releases assets that nothing
        // references any more.
        var tex = _bannerLocation.mainTexture as Texture2D;
        if (tex != null)
        {
            _bannerLocation.mainTexture = null;
            Destroy(tex);
            _bannerLocation.gameObject.SetActive(false);
        }
        DestroyElvivoBanner();
        Resources.UnloadUnusedAssets();
    }

    private void DestroyElvivoBanner()
    {
        // _elvivo is the marker, and the background is destroyed along with it because
        // InitElvivoBanner creates both together.
        if (_elvivo != null)
        {
            _bannerLocation.transform.parent.gameObject.SetActive(true);
            Destroy(_elvivo);
            Destroy(_elvivoBackground);
        }
    }

    protected override void InitializeWagon()
    {
        // Banner loading, state refresh and the tutorial check start together. The information
        // popup starts only when no tutorial was shown, so only one of them opens.
        base.InitializeWagon();
        StartCoroutine(GetBanner());
        StartCoroutine(WaitAndUpdateStates());

        if(!ShowTutorial())
        {
            StartCoroutine(ShowInformationPopup());
        }
    }

    protected override void ConfigureWagon()
    {
        base.ConfigureWagon();
        DirectoriesManager.CreateCharacterThumbsDirectory(CurrentCharacter.Id);
        // _shelfX comes from InitElvivoBanner, which runs in OnEnable and so must run before
        // this.
        _cleanupParent.transform.localPosition += new Vector3(_shelfX, _shelfY, 0);

        _itemsCount = CurrentCharacter.VideoList.Videos.Count;
        _videoBoxController = new VideoBoxController[_itemsCount];

        _videoBoxSizeX = _videoBoxPrefab.GetSize().x;
        // The id with spaces removed names the thumbnail folder and the subscription origin; for
        // example "Ab Cd" becomes "AbCd".
        _folderName = CurrentCharacter.Id.Replace(" ", string.Empty);
    }

    /// <summary>
    /// No separate background is built for this wagon; the coroutine just yields one frame.
    /// </summary>
    protected override IEnumerator CreateBackground()
    {
        yield return null;
    }

    /// <summary>
    /// Cria e posiciona os objetos VideoBox. Os objetos são posicionados a partir do centro do contâiner determinado para esta finalidade, evitando que o primeiro item fique no extremo horizontal esquerdo.
    /// </summary>
    protected override void CreateBoxes()
    {
        // Even loop indices fill the lower row from 0, and odd ones fill the upper row from
        // ceil(n/2). Example with 5 videos: loop indices 0 to 4 get the names Thumb_0, Thumb_3,
        // Thumb_1, Thumb_4 and Thumb_2. _videoBoxController keeps loop order, and VideoIndex is
        // the loop index.
        var downIndex = 0;
        var upIndex = Mathf.CeilToInt(_itemsCount / 2f);

        for (var i = 0; i < _itemsCount; i++)
        {
            var isOdd = false;
            // start instantiating the Objects
            var instance = Instantiate(_videoBoxPrefab.gameObject) as GameObject;

            // prepara as variaveis que geram os indexes dependendo se é par ou impar
            if (i%2 > 0)
                isOdd = true;

            var index = (isOdd) ? upIndex : downIndex;

            instance.name = ItemPrefix + index.ToString();
            instance.transform.SetParentAndCopyTransform(_cleanupParent.transform);
            _videoBoxController[i] = instance.GetComponent<VideoBoxController>();
            _videoBoxController[i].PlayVideo += PlayVideo;
            _videoBoxController[i].VideoIndex = i;
            // Every box starts unavailable; WaitAndUpdateStates sets the real states once the data
            // has loaded.
            _videoBoxController[i].Unavailable();
            if (isOdd)
                upIndex++;
            else
                downIndex++;
        }

        // Places the tail after the longer row. With 5 videos that row holds 3 boxes, so x is 3
        // box widths plus gaps, less the first upper slot's x and half a box.
        float tailX = (_videoBoxSizeX + _distanceBetweenVideoBoxes) * Mathf.CeilToInt((float) _itemsCount/2) - (_shelfFirstPositionUp.position.x + (_videoBoxSizeX/2));

        _tail.gameObject.transform.localPosition = new Vector3(tailX, _tail.gameObject.transform.localPosition.y,_tail.gameObject.transform.localPosition.z);

        var grid = _cleanupParent.GetComponent<UIGrid>();

        // maxPerLine is ceil(n/2), matching the row length used for the tail.
        if (_itemsCount%2 > 0)
            grid.maxPerLine = (_itemsCount/2) + 1;
        else
            grid.maxPerLine = _itemsCount/2;
        // Cell size comes from the first box's thumbnail sprite, so at least one video is
        // required; the 240 adds vertical room between rows.
        grid.cellWidth = _videoBoxController[0].Thumb.GetComponent<UISprite>().width + _distanceBetweenVideoBoxes;
        grid.cellHeight = _videoBoxController[0].Thumb.GetComponent<UISprite>().height + 240;
        _scrollView.ResetPosition();
        // reposition para ajustar a exibicao dos controllers do grid
        StartCoroutine(RepositionGrid(grid));
    }

    protected override float GetControllerXSize(int index)
    {
        return _videoBoxController[index].Size.x;
    }

    protected override void SetControllerPosition(int index, Vector3 position)
    {
        _videoBoxController[index].transform.localPosition = position;
    }

    /// <summary>
    /// Loads thumbnails one after another in list order. Each one waits for its box to become
    /// visible, so a later thumbnail is not requested until every earlier one has been.
    /// </summary>
    protected override IEnumerator GetThumbs()
    {
        for(var i =0; i < _itemsCount; i++)
        {
            yield return StartCoroutine(GetThumb(i, CurrentCharacter.VideoList.Videos[i].Image));            
        }
        yield return null;
    }

    protected override void GoBack()
    {
        _elvivoSoundPlayed = false;

        // A non-null VideoList sends back to the video group wagon; otherwise back goes to the
        // world scene and raises the background volume with a fade.
        if (_videoList != null && _videoList.Length >= 0)
        {
            if (AudioManager.Instance != null)
                AudioManager.Instance.Play("Back");

            SceneManager.Instance.LoadScene(SceneData.SceneCategory.VideoGroupWagon);
        }
        else
        {
            if (AudioManager.Instance != null)
            {
                AudioManager.Instance.Play("Back");
                AudioManager.Instance.IncreaseBackgroundVolumeWithFade(1);
            }

            SceneManager.Instance.LoadScene(SceneData.SceneCategory.World);
        }
    }

    protected override void UpdateBadges()
    {
        StartCoroutine(WaitAndUpdateBadges());
    }

    public void UpdateStates()
    {
        for (var i = 0; i < _itemsCount; i++)
        {
            _videoBoxController[i].UpdateState(CurrentCharacter.Id, CurrentCharacter.VideoList.Videos[i]);
        }
    }

    /// <summary>
    /// Restarts itself after each pass, so box states keep being refreshed after each
    /// WaitForLoading until coroutines are stopped in CleanupWagon or OnDestroy.
    /// </summary>
    private IEnumerator WaitAndUpdateStates()
    {
        yield return StartCoroutine(WaitForLoading(CurrentCharacter));
        UpdateStates();
        StartCoroutine(WaitAndUpdateStates());
    }

    private IEnumerator WaitAndUpdateBadges()
    {
        yield return StartCoroutine(WaitForLoading(CurrentCharacter));
        for (var i = 0; i < _itemsCount; i++)
        {
            _videoBoxController[i].UpdateBadge(CurrentCharacter.Id, CurrentCharacter.VideoList.Videos[i]);
        }
    }

    private IEnumerator ShowInformationPopup()
    {
        yield return StartCoroutine(WaitForLoading(CurrentCharacter));
        var message = CurrentCharacter.VideoList.Message;
        if (!String.IsNullOrEmpty(message))
        {
            WindowsManager.Instance.ShowInformationPopup(message, 10.0f);
        }
    }

    /// <summary>
    /// Taps are ignored while a video is playing. An available video is indexed and then played or
    /// downloaded, unless it is already downloading, in which case only a sound plays. An
    /// unavailable video plays a lock sound and hands off to the subscription flow with this wagon
    /// as origin.
    /// </summary>
    private void PlayVideo(int index)
    {
        if (!VideoManager.playingVideo)
        {
            var videoData = CurrentCharacter.VideoList.Videos[index];
            if (VideoManager.Instance.IsVideoAvailable(videoData))
            {
                IndexVideo(videoData);
                var videoState = VideoManager.Instance.GetVideoStateById(CurrentCharacter.Id, videoData.Id);

                // The box switches to Downloading before the request, whether the video then plays
                // or downloads.
                if (videoState != VideoManager.VideoState.Downloading)
                {
                    _videoBoxController[index].Downloading();
                    VideoManager.Instance.PlayOrDownloadVideo(CurrentCharacter, index);
                }
                else
                {
                    AudioManager.Instance.PlayIfUnique("LupiSpeak03");
                }
            }
            else
            {
                if (AudioManager.Instance != null)
                {
                    // Only these three audio languages get the LockedThumb sound; others get
                    // Select.
                    if (LocationProvider.Instance.GetAudioLanguage() == Language.English.ToString() ||
                        LocationProvider.Instance.GetAudioLanguage() == Language.Portuguese.ToString() ||
                        LocationProvider.Instance.GetAudioLanguage() == Language.Spanish.ToString())
                        AudioManager.Instance.Play("LockedThumb");
                    else
                        AudioManager.Instance.Play("Select");
                }

                SubscriptionUtils.SetOrigin(SubscriptionUtils.OriginType.Wagon, _folderName);
                ScenarioManager.Instance.HandleOnClickLockedVideo(_folderName);
            }
        }
    }

    private void IndexVideo(VideoListData.VideoData videoData)
    {
        // Formats the character id and video id into a fixed app URI and passes it, with the video
        // name, to the indexing manager.
        string uriBase = "android-app://com.syvelix.playkids/playkids/character/{0}/{1}";
        string uriString = string.Format(uriBase, CurrentCharacter.Id, videoData.Id);
        GoogleIndexerManager.Instance.IndexWatchableContent (
            "PlayKids | " + videoData.Name,
            "playkids" ,
            new Uri(uriString)
        );
    }

    private IEnumerator GetThumb(int index, string imageUrl)
    {
        // Waits frame by frame until the box exists and VideoBoxIsVisible reports its thumbnail
        // visible, so offscreen thumbnails load only once they become visible.
        while (
            (_videoBoxController[index] == null) || 
            (!VideoBoxIsVisible(_videoBoxController[index].Thumb))
        ) {
            yield return null;
        }

        string localUrl;
        DirectoriesManager.GetCharacterThumbUrls(_folderName, imageUrl, out localUrl);
        // The box is captured before the asynchronous load so the callback can check that it still
        // exists when the image arrives.
        VideoBoxController box = _videoBoxController[index];
        AssetRequestManager.Instance.TryLoadOrDownloadImage(localUrl, imageUrl, (Texture2D texture) => {
            if (box != null)
                box.SetPreview(_shaderTumb, texture, _tumbsMask);
        });
    }

    private IEnumerator GetBanner()
    {
        yield return StartCoroutine(WaitForLoading(CurrentCharacter));

        string remoteUrl = CurrentCharacter.Banner;
        string localUrl = DirectoriesManager.GetLocalBannerUrl(remoteUrl);

        // The banner stays hidden until its texture arrives, so no empty banner shows.
        _bannerLocation.gameObject.SetActive (false);
        AssetRequestManager.Instance.TryLoadOrDownloadImage (localUrl, remoteUrl, (Texture2D texture) => {
            _bannerLocation.mainTexture = texture;
            _bannerLocation.gameObject.SetActive (true);
        });
    }

    public void RefreshSpacialOfferButtonEnableStatus()
    {
        if (ShouldShowElvivoButton())
        {
            _specialOfferButton.SetActive(true);    
        }
        else
        {
            _specialOfferButton.SetActive(false);
        }
    }

    /// <summary>
    /// True only when the stored ShouldShowElvivoPopup string parses as true ("true" when absent),
    /// the user is not subscribed, the country is BR and this is not an Elvivo wagon.
    /// </summary>
    private bool ShouldShowElvivoButton()
    {
        return Convert.ToBoolean(PlayerPrefs.GetString("ShouldShowElvivoPopup", "true")) &&
            !SubscriptionManager.Instance.Subscribed &&
            LocationProvider.Instance.IsCountry("BR") &&
            !IsElvivoWagon();
    }
}
