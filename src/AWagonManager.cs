/*
 * Base for a horizontally scrolling shelf screen whose subclasses supply the items. SceneManager
 * calls Activated, which fades the background music down and runs InitializeWagon. ConfigureWagon
 * builds a fresh container and item count, then background sizing, box creation, badges and
 * thumbnail placement follow. Desactived undoes this through CleanupWagon. Everything built per
 * activation hangs under _cleanupParent, so one Destroy removes it. The static BlockDrag flag is
 * shared by every instance and is read by WagonDragBehaviour before it moves anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class AWagonManager : MonoBehaviour, Syvelix.BravaVo.IDayCycleListener, Syvelix.BravaVo.ISceneLifeCycleListener
{
    public Camera _camera;
    public Color _dayColor;
    public Color _nightColor;
    public UIScrollView _scrollView;
    public Transform _root;
    public Transform _hierarchy;
    public UISprite _leftBackground;
    public UISprite _centerBackgroundSprite;
    public UISprite _rightBackground;
    public Transform _shelfFirstPositionUp;
    public Transform _shelfFirstPositionDown;
    public int _shelfY = 320;
    public float _distanceBetweenVideoBoxes;
    public BackButton _backButton;
    protected bool _androidBackPressed;
    protected Transform _cleanupParent;
    protected Vector3 _leftBackgroundVector;
    protected Vector3 _rightBackgroundVector;
    protected Vector3 _shelfFirstPositionUpVector;
    protected Vector3 _shelfFirstPositionDownVector;
    protected float _videoBoxSizeX;
    protected string _folderName;
    protected int _itemsCount;
    /// <summary>
    /// -1 marks the authored center-sprite width as not yet captured. CreateBackground stores it
    /// once, so later activations tile from the original width rather than from the already
    /// stretched one.
    /// </summary>
    protected float _originalCenterSize = -1f;
    private static bool _blockDrag;

    public static bool BlockDrag
    {
        get
        {
            return _blockDrag;
        }
        set
        {
            _blockDrag = value;
        }
    }

    protected abstract string ThumbsFolder { get; }
    protected abstract string ItemPrefix { get; }

    protected abstract IEnumerator CreateBackground();
    protected abstract void CreateBoxes();
    protected abstract void UpdateBadges();
    protected abstract float GetControllerXSize(int index);
    protected abstract void SetControllerPosition(int index, Vector3 position);
    protected abstract IEnumerator GetThumbs();

    /// <summary>
    /// Registering here makes SceneManager drive Activated, Desactived and Destroyed for this
    /// object, so subclasses that override Awake must call the base.
    /// </summary>
    protected virtual void Awake()
    {
        SceneManager.RegisterLifeCycleListener(base.gameObject, this);
    }

    private void Update()
    {
        // Escape also reports the Android back key. The window-stack check leaves back handling to
        // any open window. The flag stops repeated presses from calling GoBack again until
        // Activated clears it.
        if (Input.GetKeyUp(KeyCode.Escape) && (WindowsManager.Instance.GetStackSize() == 0) && !this._androidBackPressed)
        {
            this._androidBackPressed = true;
            this.GoBack();
        }
    }

    public void Activated(bool reuse, string lastSceneName)
    {
        this._androidBackPressed = false;
        if (AudioManager.Instance != null) AudioManager.Instance.DecreaseBackgroundVolumeWithFade(0.1f);
        this.InitializeWagon();
    }

    public void Desactived()
    {
        this.CleanupWagon();
    }

    public void Destroyed()
    {
    }

    public void HandleNight()
    {
        this._camera.backgroundColor = this._nightColor;
    }

    public void HandleDay()
    {
        this._camera.backgroundColor = this._dayColor;
    }

    protected virtual void InitializeWagon()
    {
        // ConfigureWagon must run first, because it creates _cleanupParent and sets _itemsCount
        // and the box size that every later step reads. CreateBackground and CreateVideoThumbs are
        // coroutines: they run up to their first yield at once and continue on later frames.
        this.ConfigureWagon();
        base.StartCoroutine(this.CreateBackground());
        this.CreateBoxes();
        this.UpdateBadges();
        base.StartCoroutine(this.CreateVideoThumbs());
        // Added on each activation; CleanupWagon removes it on deactivation.
        this._backButton.TouchNotification += new Action(this.GoBack);
    }

    protected virtual void ConfigureWagon()
    {
        this._cleanupParent = new GameObject().transform;
        this._cleanupParent.SetParentAndCopyTransform(this._hierarchy);
        this._cleanupParent.name = "CleanupParent";
        this._cleanupParent.gameObject.AddComponent<UIGrid>();
    }

    protected virtual void CleanupWagon()
    {
        this._videoBoxSizeX = 0f;
        // Object.Destroy is deferred to the end of the frame, so the component lookup on the next
        // line still finds the grid.
        UnityEngine.Object.Destroy(this._cleanupParent.gameObject);
        this._cleanupParent.GetComponent<UIGrid>().Reposition();
        this._itemsCount = 0;
        this._backButton.TouchNotification -= new Action(this.GoBack);
    }

    /// <summary>
    /// Stretches the center background to a whole number of tiles. Screen width in UI units is
    /// UIRoot.maximumHeight × aspect, and the center must cover the larger of the items' length and
    /// the screen space left after head and tail. Example: tile 512, height 768, aspect 1.5 give a
    /// screen 1152 wide. Head plus tail of 400 leaves 752. Items of 1300 then need 1300/512 = 2.54,
    /// so 3 tiles and width 1536. At least one tile is always used.
    /// </summary>
    protected IEnumerator CreateBackground(float totalItemsLength, float headPlusTailLength)
    {
        if (this._originalCenterSize < 0f)
        {
            this._originalCenterSize = (float) this._centerBackgroundSprite.width;
        }
        float aspectRatio = Syvelix.BravaVo.PortabilityConstraints.AspectRatio();
        float screenSize = (float) this._root.GetComponent<UIRoot>().maximumHeight * aspectRatio;
        float emptySpace = screenSize - headPlusTailLength;
        float centerLength = Mathf.Max(totalItemsLength, emptySpace);
        float numberOfTiles = Math.Max(1f, Mathf.Ceil(centerLength / this._originalCenterSize));
        this._centerBackgroundSprite.width = ((int) this._originalCenterSize) * ((int) numberOfTiles);
        // After one frame the scroll view is reset to its start and the panel refreshed for the
        // new width. The right sprite's width is bumped and restored, so it is set again but ends
        // unchanged.
        yield return null;
        this._scrollView.ResetPosition();
        this._scrollView.panel.Refresh();
        this._rightBackground.width++;
        this._rightBackground.width--;
    }

    protected virtual IEnumerator RepositionGrid(UIGrid grid)
    {
        // Waiting a frame lets newly parented children appear before the grid sorts them with
        // CompareItemsGrid.
        yield return null;
        grid.repositionNow = true;
        grid.sorting = UIGrid.Sorting.Custom;
        grid.onCustomSort = new Comparison<Transform>(this.CompareItemsGrid);
        grid.Reposition();
    }

    protected virtual void GoBack()
    {
    }

    protected bool VideoBoxIsVisible(GameObject thumb)
    {
        UISprite component = thumb.GetComponent<UISprite>();
        Vector3[] worldCorners = component.worldCorners;
        return this._scrollView.panel.IsVisible(worldCorners[0], worldCorners[1], worldCorners[2], worldCorners[3]);
    }

    protected IEnumerator WaitForLoading(VideoGroupData.ListData list)
    {
        while (!MainContentController.Instance.IsListReady(list))
        {
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Orders grid children by the number after ItemPrefix. For example "GroupThumb_10" (10) sorts
    /// after "GroupThumb_9" (9), unlike a string compare. Any child name that is not the prefix
    /// plus an integer makes int.Parse throw.
    /// </summary>
    private int CompareItemsGrid(Transform left, Transform right)
    {
        int leftIndex = int.Parse(left.name.Replace(this.ItemPrefix, string.Empty));
        int rightIndex = int.Parse(right.name.Replace(this.ItemPrefix, string.Empty));
        if (leftIndex > rightIndex)
        {
            return 1;
        }
        return ((rightIndex != leftIndex) ? -1 : 0);
    }

    /// <summary>
    /// Places every item in two rows: even indices on the lower shelf, odd ones on the upper, and
    /// each pair shares column idx/2. Example: idx 5 is upper, column 2, at x = upper start + 2 ×
    /// (item width + gap) × shelf scale.x. Afterwards it waits for the subclass's GetThumbs.
    /// </summary>
    private IEnumerator CreateVideoThumbs()
    {
        Vector3 firstVideoPositionUp = this._shelfFirstPositionUp.transform.localPosition;
        Vector3 firstVideoPositionDown = this._shelfFirstPositionDown.transform.localPosition;
        Vector3 scale = this._shelfFirstPositionUp.localScale;
        for (int idx = 0; idx < this._itemsCount; idx++)
        {
            bool up = (idx % 2) == 1;
            int lineIndex = idx / 2;
            Vector3 videoPosition = !up ? firstVideoPositionDown : firstVideoPositionUp;
            float xOffset = ((lineIndex * (this.GetControllerXSize(idx) + this._distanceBetweenVideoBoxes)) * scale.x);
            videoPosition.x = videoPosition.x + xOffset;
            this.SetControllerPosition(idx, videoPosition);
        }
        yield return base.StartCoroutine(this.GetThumbs());
    }
}
