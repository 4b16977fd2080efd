/*
 * Drives a group tile that opens a collection: clicking reports its VideoIndex through EnterGroup,
 * SetPreview shows a texture at a fixed size, and SetBadge passes a badge state to
 * BadgeController. Awake caches the thumb sprite size and tilts the banner by a random angle;
 * AddOffset later moves the offset pivot sideways by a random amount scaled from that cached
 * width.
 */
using System;
using Syvelix.BravaVo;
using UnityEngine;

public class VideoGroupBoxController : MonoBehaviour
{
    /// <summary>
    /// The preview is forced to these dimensions (376 by 460 unless changed in the Inspector)
    /// whatever the texture's own size.
    /// </summary>
    public int PREVIEW_WIDTH = 376;
    public int PREVIEW_HEIGHT = 460;

    public BadgeController _badgeController;
    public Action<int> EnterGroup;
    public GameObject _thumb;
    public UITexture _preview;
    private Vector2 _size;
    private int _videoIndex;
    private VideoBadgeInfo.BadgeState _currentBadge;
    public GameObject Thumb
    {
        get
        {
            return this._thumb;
        }
    }
    public UITexture Preview
    {
        get
        {
            return this._preview;
        }
    }
    public Vector2 Size
    {
        get
        {
            return this._size;
        }
    }
    public int VideoIndex
    {
        get
        {
            return this._videoIndex;
        }
        set
        {
            this._videoIndex = value;
        }
    }
    private void Awake()
    {
        this._size = this.GetSize();
        // A random tilt between -3 and 3 degrees about the back axis, chosen once per tile.
        this._bannerParent.transform.localRotation = Quaternion.AngleAxis(UnityEngine.Random.Range(-3f,3f), Vector3.back);
        // Hides badges directly because SetBadge(None) returns early when _currentBadge already
        // equals None.
        this._badgeController.HideBadges();
        this.SetBadge(VideoBadgeInfo.BadgeState.None);
    }
    public void OnClick()
    {
        if (this.EnterGroup != null)
        {
            this.EnterGroup(this._videoIndex);
        }
    }
    public GameObject _bannerParent;
    public GameObject _offsetPivot;
    public void SetPreview(Texture2D previewTexture)
    {
        this._preview.mainTexture = previewTexture;
        this._preview.SetDimensions(PREVIEW_WIDTH, PREVIEW_HEIGHT);
    }
    public Vector2 GetSize()
    {
        UISprite component = this._thumb.GetComponent<UISprite>();
        return new Vector2
        {
            x = (float)component.width,
            y = (float)component.height
        };
    }
    public void AddOffset()
    {
        Vector3 localPosition = _offsetPivot.transform.localPosition;
        // For a thumb 300 wide the shift is a random value from -15 to 15; each call adds to the
        // current position, so repeated calls accumulate.
        localPosition.x += (UnityEngine.Random.Range(-_size.x * 0.05f, _size.x * 0.05f));
        _offsetPivot.transform.localPosition = localPosition;
    }
    public void SetBadge(VideoBadgeInfo.BadgeState badge)
    {
        if (this._currentBadge != badge)
        {
            this._currentBadge = badge;
            switch (this._currentBadge)
            {
                case VideoBadgeInfo.BadgeState.Free:
                    this._badgeController.SetFreeVideoLabel();
                    return;
                case VideoBadgeInfo.BadgeState.New:
                    this._badgeController.SetNewVideoLabel();
                    return;
                case VideoBadgeInfo.BadgeState.Ready:
                    this._badgeController.SetVideoReadyLabel();
                    return;
                // Any state other than Free, New or Ready, None included, hides the badges.
                default:
                    this._badgeController.HideBadges();
                    return;
            }
        }
    }
}
