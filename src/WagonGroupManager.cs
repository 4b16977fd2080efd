/*
 * Shows one box per content list of the static CurrentSegment, which must be set before
 * activation. ConfigureWagon reads the lists into _chests and sizes the parallel
 * _videoGroupBoxController array. CreateBoxes places all but the last box in a two-row UIGrid
 * under _cleanupParent and puts the last on its own anchor. Badges fill in as each list finishes
 * loading, and thumbnails download only once their box is visible. Tapping a box opens its list
 * through the URL-scheme handler when the list is ready.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WagonGroupManager : AWagonManager
{
    public VideoGroupBoxController _videoGroupBoxPrefab;
    public GameObject _lastGroupPosition;
    public GameObject _lastGroupSupport;
    private List<VideoGroupData.ListData> _chests;
    private VideoGroupBoxController[] _videoGroupBoxController;
    private static WagonGroupManager _instance;
    public int _minNumberOfCenterTiles = 5;

    protected override string ThumbsFolder
    {
        get
        {
            return "GroupThumbs";
        }
    }

    protected override string ItemPrefix
    {
        get
        {
            return "GroupThumb_";
        }
    }

    protected override void Awake()
    {
        _instance = this;
        base.Awake();
    }

    protected override void CleanupWagon()
    {
        // Coroutines stop first so the badge and thumbnail loops do not index the array that is
        // about to be nulled. Only the last box is destroyed here because it lives under
        // _lastGroupPosition; the others are removed with _cleanupParent in the base call.
        this.StopAllCoroutines();
        if (_videoGroupBoxController.Length > 0)
        {
            for (int index = 0; index < this._videoGroupBoxController.Length; index++)
            {
                this._videoGroupBoxController[index].EnterGroup -= new Action<int>(this.EnterGroup);
            }
            if (this._videoGroupBoxController[this._itemsCount - 1] != null)
            {
                UnityEngine.Object.Destroy(this._videoGroupBoxController[this._itemsCount - 1].gameObject);
            }
        }
        this._videoGroupBoxController = null;
        base.CleanupWagon();
        Resources.UnloadUnusedAssets();
    }

    protected override void ConfigureWagon()
    {
        base.ConfigureWagon();
        this._chests = MainContentController.Instance.GetListsData(CurrentSegment);
        DirectoriesManager.CreateGroupThumbsDirectory(CurrentSegment.Id);
        this._cleanupParent.transform.localPosition += new Vector3(-200f, (float) this._shelfY);
        this._itemsCount = this._chests.Count;
        this._videoGroupBoxController = new VideoGroupBoxController[this._itemsCount];
        this._videoBoxSizeX = this._videoGroupBoxPrefab.GetSize().x;
        // The segment id with spaces removed names the local thumbnail cache folder used by
        // GetThumb.
        this._folderName = CurrentSegment.Id.Replace(" ", string.Empty);
    }

    protected override IEnumerator CreateBackground()
    {
        yield return null;
        // Counts the grid boxes, rounded down to even, and derives the column count from them.
        // Example: 7 lists give 6 boxes and 6/2 + 1 = 4 columns, while 6 lists give 4 boxes and 3
        // columns. With box 200, gap 20 and right piece 300, 7 lists give 220 × 4 + 1024 − 300 =
        // 1604.
        int numberOfStackGroups = this._itemsCount - (2 - this._itemsCount % 2);
        float headPlusTailLength = (this._leftBackground.width + this._rightBackground.width);
        float totalItemsLength = (((this._videoBoxSizeX + this._distanceBetweenVideoBoxes) * ((numberOfStackGroups / 2) + 1)) + 1024f) - this._rightBackground.width;
        yield return base.StartCoroutine(this.CreateBackground(totalItemsLength, headPlusTailLength));
    }

    /// <summary>
    /// The first _itemsCount − 1 boxes alternate lower (even i) and upper (odd i). Lower boxes are
    /// named 0, 1, 2 and so on, and upper ones count up from ceil(count/2). The numeric grid sort
    /// therefore puts every lower name before every upper one, and maxPerLine splits them into two
    /// lines.
    /// </summary>
    protected override void CreateBoxes()
    {
        int downIndex = 0;
        int upIndex = Mathf.CeilToInt((float) (((float) this._itemsCount) / 2f));
        int stackedCount = this._itemsCount - 1;
        for (int i = 0; i < stackedCount; i++)
        {
            bool isUp = false;
            GameObject box = UnityEngine.Object.Instantiate(this._videoGroupBoxPrefab.gameObject) as GameObject;
            if ((i % 2) > 0)
            {
                isUp = true;
            }
            int nameIndex = !isUp ? downIndex : upIndex;
            // When the final grid box falls on the lower row, an empty placeholder takes its lower
            // name and the box is named upIndex + 1, ending the upper line. Example with 6 lists:
            // lower 0, upper 3, lower 1, upper 4, then placeholder 2 and box 6. With maxPerLine 3
            // the lines are 0,1,2 and 3,4,6.
            if ((i == (stackedCount - 1)) && !isUp)
            {
                GameObject placeholder = new GameObject();
                placeholder.name = this.ItemPrefix + nameIndex;
                placeholder.transform.SetParentAndCopyTransform(this._cleanupParent);
                box.name = this.ItemPrefix + (upIndex + 1);
            }
            else
            {
                box.name = this.ItemPrefix + nameIndex;
            }
            box.transform.SetParentAndCopyTransform(this._cleanupParent);
            this._videoGroupBoxController[i] = box.GetComponent<VideoGroupBoxController>();
            this._videoGroupBoxController[i].EnterGroup += new Action<int>(this.EnterGroup);
            this._videoGroupBoxController[i].VideoIndex = i;
            if (isUp)
            {
                upIndex++;
            }
            else
            {
                downIndex++;
            }
        }
        // The last list's box sits on _lastGroupPosition, outside the grid, so it is not sorted
        // with the others.
        int index = this._itemsCount - 1;
        GameObject lastBox = UnityEngine.Object.Instantiate(this._videoGroupBoxPrefab.gameObject) as GameObject;
        lastBox.name = this.ItemPrefix + (index + 1);
        lastBox.transform.SetParentAndCopyTransform(this._lastGroupPosition.transform);
        this._videoGroupBoxController[index] = lastBox.GetComponent<VideoGroupBoxController>();
        this._videoGroupBoxController[index].EnterGroup += new Action<int>(this.EnterGroup);
        this._videoGroupBoxController[index].VideoIndex = this._itemsCount - 1;
        UIGrid grid = this._cleanupParent.GetComponent<UIGrid>();
        // maxPerLine is half the grid boxes rounded up. Cell sizes come from box 0's thumb sprite,
        // so at least one list is assumed.
        grid.maxPerLine = (stackedCount % 2) <= 0 ? (stackedCount / 2) : ((stackedCount / 2) + 1);
        grid.cellWidth = this._videoGroupBoxController[0].Thumb.GetComponent<UISprite>().width + this._distanceBetweenVideoBoxes;
        grid.cellHeight = this._videoGroupBoxController[0].Thumb.GetComponent<UISprite>().height - 5;
        base.StartCoroutine(this.RepositionGrid(grid));
    }

    protected override IEnumerator RepositionGrid(UIGrid grid)
    {
        yield return base.StartCoroutine(base.RepositionGrid(grid));
        // After the base layout, each grid box gets its own offset and the last box goes to its
        // anchor's origin. The support is then placed one cell to the right of the box before the
        // last.
        int lastGroupBoxIndex = this._itemsCount - 1;
        for (int i = 0; i < lastGroupBoxIndex; i++)
        {
            this._videoGroupBoxController[i].AddOffset();
        }
        this._videoGroupBoxController[lastGroupBoxIndex].gameObject.transform.localPosition = Vector3.zero;
        if (lastGroupBoxIndex > 0)
        {
            Vector3 localPosition = this._lastGroupSupport.transform.localPosition;
            localPosition.x = this._videoGroupBoxController[lastGroupBoxIndex - 1].transform.localPosition.x + grid.cellWidth;
            this._lastGroupSupport.transform.localPosition = localPosition;
        }
    }

    protected override void UpdateBadges()
    {
        base.StartCoroutine(this.WaitAndUpdateBadges());
    }

    /// <summary>
    /// Lists are handled in order, and each badge waits for its own list to load, so one slow list
    /// delays every badge after it.
    /// </summary>
    private IEnumerator WaitAndUpdateBadges()
    {
        for (int idx = 0; idx < this._itemsCount; idx++)
        {
            yield return base.StartCoroutine(this.WaitForLoading(this._chests[idx]));
            Syvelix.BravaVo.VideoBadgeInfo.BadgeState groupBadgeState = VideoManager.Instance.GetGroupBadgeState(this._chests[idx]);
            this._videoGroupBoxController[idx].SetBadge(groupBadgeState);
        }
    }

    private void EnterGroup(int index)
    {
        // An unready list only plays a sound. A ready one is opened by passing a chest link, built
        // from its Id, to UrlSchemeManager.
        MainContentController instance = MainContentController.Instance;
        if (instance.IsListReady(this._chests[index]))
        {
            string url = string.Format("playkids://chest/{0}", this._chests[index].Id);
            UrlSchemeManager.Instance.GetUrlSchemeCallback(url);
        }
        else
        {
            AudioManager.Instance.PlayIfDifferent("LupiSpeak07");
        }
    }

    protected override float GetControllerXSize(int index)
    {
        return this._videoGroupBoxController[index].Size.x;
    }

    protected override void SetControllerPosition(int index, Vector3 position)
    {
        this._videoGroupBoxController[index].transform.localPosition = position;
    }

    /// <summary>
    /// Each GetThumb is awaited in turn and waits until its box is visible. A thumbnail is
    /// therefore requested only after every earlier box has scrolled into view.
    /// </summary>
    protected override IEnumerator GetThumbs()
    {
        for (int i = 0; i < this._itemsCount; i++)
        {
            var chest = _chests[i];
            yield return StartCoroutine(this.GetThumb(i, chest.Banner));
        }
        yield return null;
    }

    private IEnumerator GetThumb(int index, string imageUrl)
    {
        while ((this._videoGroupBoxController[index] == null) || !this.VideoBoxIsVisible(this._videoGroupBoxController[index].Thumb))
        {
            yield return null;
        }
        string localUrl;
        DirectoriesManager.GetGroupThumbUrls(this._folderName, imageUrl, out localUrl);
        // The box is captured in a local and checked in the callback, because Unity's == reports a
        // destroyed object as null if the download finishes after cleanup.
        VideoGroupBoxController box = this._videoGroupBoxController[index];
        AssetRequestManager.Instance.TryLoadOrDownloadImage(localUrl, imageUrl, delegate (Texture2D texture) {
            if (box != null)
            {
                box.SetPreview(texture);
            }
        }, null);
    }

    private bool VideoBoxIsVisible(int index, UIPanel panel)
    {
        if (_videoGroupBoxController[index] != null)
        {
            UISprite component = this._videoGroupBoxController[index].Thumb.GetComponent<UISprite>();
            Vector3[] worldCorners = component.worldCorners;
            return panel.IsVisible(worldCorners[0], worldCorners[1], worldCorners[2], worldCorners[3]);
        }
        return false;
    }

    protected override void GoBack()
    {
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.Play("Back", false);
            // Restores the background volume that Activated faded down to 0.1, before returning to
            // the world scene.
            AudioManager.Instance.IncreaseBackgroundVolumeWithFade(1f);
        }
        SceneManager.Instance.LoadScene(SceneData.SceneCategory.World, true, string.Empty);
    }

    private void OnDestroy()
    {
        _instance = null;
        // Clears the static instance so Instance searches again, and drops the back-button and
        // coroutine hooks in case the object is destroyed while active.
        this._backButton.TouchNotification -= new Action(this.GoBack);
        this.StopAllCoroutines();
    }

    private void OnEnable()
    {
        // Paired with OnDisable. The badge notification makes UpdateBadges rerun whenever the flag
        // is raised.
        DayCycleManager.RegisterWorldTimeListener(this);
        Syvelix.BravaVo.BadgeManager.notifyUpdateWagonFlag += new Action(this.UpdateBadges);
    }

    private void OnDisable()
    {
        DayCycleManager.UnregisterWorldTimeListener(this);
        Syvelix.BravaVo.BadgeManager.notifyUpdateWagonFlag -= new Action(this.UpdateBadges);
    }

    public static MainJsonData.SegmentData CurrentSegment { get; set; }

    /// <summary>
    /// Lazily finds a scene instance when none has woken yet or the last one was destroyed.
    /// </summary>
    public static WagonGroupManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (WagonGroupManager) UnityEngine.Object.FindObjectOfType(typeof(WagonGroupManager));
            }
            return _instance;
        }
    }
}
