/*
 * Drives one video tile in the list, showing at most one of four state icons, a download progress
 * bar, a preview texture and a badge. UpdateState asks VideoManager.Instance for availability,
 * stored download state and network settings, then picks Locked, Downloading, ReadyToDownload or a
 * ReadyToPlay variant; UpdateBadge picks the badge the same way through BadgeController. Awake
 * must run before either, because it builds the _icons array whose order matches the State values
 * SetIcon compares against. OnClick reports the tile's VideoIndex through PlayVideo and plays a
 * shrink-and-restore scale animation.
 */
using System;
using System.Collections;
using Syvelix.BravaVo;
using UnityEngine;

public class VideoBoxController : MonoBehaviour
{
    /// <summary>
    /// Starting at None means the Locked call in Awake passes the same-state guard that every state
    /// method uses.
    /// </summary>
    private VideoBoxController.State _currentState = VideoBoxController.State.None;
    public GameObject _playIcon;
    public GameObject _addIcon;
    public GameObject _downloadingIcon;
    public GameObject _lockIcon;
    public BadgeController _badgeController;
    /// <summary>
    /// Set by the owning list; OnClick passes _videoIndex to it and skips it when null.
    /// </summary>
    public Action<int> PlayVideo;
    public GameObject _thumb;
    public UITexture _preview;
    public UISlider _downloadProgressBar;
    public VideoUnavailableController _unavailable;
    /// <summary>
    /// Width and height of the thumb sprite, captured once in Awake by GetSize.
    /// </summary>
    private Vector2 _size;
    /// <summary>
    /// Holds the inverted, clamped value last sent to the progress bar, not the raw download
    /// fraction.
    /// </summary>
    private float _progress;
    private int _videoIndex;
    private VideoBadgeInfo.BadgeState _currentBadge;
    private GameObject[] _icons;
    /// <summary>
    /// Local scale captured in Awake; ButtonAnimation shrinks to 85% of its x and finally snaps
    /// back to it.
    /// </summary>
    private Vector3 _defaultThumbSize;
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
        // Order must match the State enum (0 ReadyToPlay, 1 ReadyToDownload, 2 Downloading, 3
        // Locked), because SetIcon treats each array index as a state value.
        this._icons = new GameObject[]
		{
            this._playIcon,
			this._addIcon,
			this._downloadingIcon,
			this._lockIcon
		};
        // Called directly so badges are hidden even when SetBadge(None) finds _currentBadge
        // already equal to None and returns early.
        this._badgeController.HideBadges();
        this.SetBadge(VideoBadgeInfo.BadgeState.None);
        // Every tile starts locked until UpdateState chooses another state.
        this.Locked();
        this._defaultThumbSize = base.gameObject.transform.localScale;
    }
    public void OnClick()
    {
        if (this.PlayVideo != null)
        {
            this.PlayVideo(this._videoIndex);
        }
        // The animation runs even when PlayVideo is null.
        base.StartCoroutine(this.ButtonAnimation());
    }
    private IEnumerator ButtonAnimation()
    {
        // Scale is reset to one first, so with a default scale of 1 the tile shrinks at 1 unit per
        // second to 0.85 (about 0.15 s), then grows back to 1.
        base.gameObject.transform.localScale = Vector3.one;
        while (base.gameObject.transform.localScale.x > this._defaultThumbSize.x * 0.85f)
        {
            Vector3 localScale = base.gameObject.transform.localScale;
            localScale.x -= 1f * Time.deltaTime;
            localScale.y -= 1f * Time.deltaTime;
            localScale.z -= 1f * Time.deltaTime;
            base.gameObject.transform.localScale = localScale;
            yield return null;
        }
        while (base.gameObject.transform.localScale.x < this._defaultThumbSize.x)
        {
            Vector3 localScale2 = base.gameObject.transform.localScale;
            localScale2.x += 1f * Time.deltaTime;
            localScale2.y += 1f * Time.deltaTime;
            localScale2.z += 1f * Time.deltaTime;
            base.gameObject.transform.localScale = localScale2;
            yield return null;
        }
        // Removes the overshoot left by the last frame's step.
        base.gameObject.transform.localScale = this._defaultThumbSize;
        yield break;
    }
    /// <summary>
    /// Activates only the icon whose index equals (int)state and deactivates the rest, so
    /// State.None (4) hides all four. For ReadyToPlay the play sprite uses the streaming image when
    /// the video is not downloaded and either StreamVideos or streamingOnly is true; otherwise it
    /// uses the downloaded image.
    /// </summary>
    private void SetIcon(VideoBoxController.State state, bool streamingOnly = false, bool downloaded = false)
    {
        for (int i = 0; i < this._icons.Length; i++)
        {
            if (i == (int)state)
            {
                this._icons[i].SetActive(true);
                if ((VideoBoxController.State)i == VideoBoxController.State.ReadyToPlay)
                {
                    if (!downloaded)
                    {
                        if (VideoManager.Instance.StreamVideos || streamingOnly)
                        {
                            this._icons[i].GetComponent<UISprite>().spriteName = "video_list_thumb_icon_play_streaming";
                            // Skips the downloaded-sprite assignment below.
                            continue;
                        }
                    }
                    this._icons[i].GetComponent<UISprite>().spriteName = "video_list_thumb_icon_play_downloaded";
                }
            }
            else
            {
                this._icons[i].SetActive(false);
            }
        }
    }
    private void ReadyToPlay(bool streamingOnly, bool downloaded = false)
    {
        if (this._currentState != VideoBoxController.State.ReadyToPlay)
        {
            this.SetIcon(VideoBoxController.State.ReadyToPlay, streamingOnly, downloaded);
            this._thumb.SetActive(true);
            // _icons[0] is the play icon; full alpha is used here, while
            // ReadyToStreamWithNoInternet draws it at 0.4.
            this._icons[0].GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1f);
            this._downloadProgressBar.gameObject.SetActive(false);
            this._currentState = VideoBoxController.State.ReadyToPlay;
        }
    }
    private void ReadyToStreamWithNoInternet()
    {
        if (this._currentState != VideoBoxController.State.ReadyToPlay)
        {
            // Stores the same ReadyToPlay state as ReadyToPlay; UpdateState calls this only when
            // StreamVideos is on, so SetIcon picks the streaming sprite, shown dimmed.
            this.SetIcon(VideoBoxController.State.ReadyToPlay, false, false);
            this._thumb.SetActive(true);
            this._icons[0].GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 0.4f);
            this._downloadProgressBar.gameObject.SetActive(false);
            this._currentState = VideoBoxController.State.ReadyToPlay;
        }
    }
    private void ReadyToDownload()
    {
        if (this._currentState != VideoBoxController.State.ReadyToDownload)
        {
            this.SetIcon(VideoBoxController.State.ReadyToDownload, false, false);
            this._thumb.SetActive(true);
            this._downloadProgressBar.gameObject.SetActive(true);
            // In SetProgress's inverted scale a bar value of 1 stands for zero download progress.
            this._downloadProgressBar.value = 1f;
            this._currentState = VideoBoxController.State.ReadyToDownload;
        }
    }
    /// <summary>
    /// Resets the bar to 1 on entering the state, so SetProgress has to run afterwards to show real
    /// progress, as UpdateState does.
    /// </summary>
    public void Downloading()
    {
        if (this._currentState != VideoBoxController.State.Downloading)
        {
            this.SetIcon(VideoBoxController.State.Downloading, false, false);
            this._thumb.SetActive(true);
            this._downloadProgressBar.gameObject.SetActive(true);
            this._downloadProgressBar.value = 1f;
            this._currentState = VideoBoxController.State.Downloading;
        }
    }
    private void Locked()
    {
        if (this._currentState != VideoBoxController.State.Locked)
        {
            this.SetIcon(VideoBoxController.State.Locked, false, false);
            this._thumb.SetActive(true);
            this._downloadProgressBar.gameObject.SetActive(true);
            this._downloadProgressBar.value = 1f;
            this._currentState = VideoBoxController.State.Locked;
        }
    }
    public void Unavailable()
    {
        // SetPreview hides this overlay again.
        this._unavailable.Show();
    }
    public void SetPreview(Shader shaderThumb, Texture2D previewTexture, Texture2D maskTexture)
    {
        // A new Material is built on every call, with the preview bound to _MainTex and the mask
        // to _Mask, so shaderThumb must expose those property names.
        this._preview.material = new Material(shaderThumb);
        this._preview.material.SetTexture("_MainTex", previewTexture);
        this._preview.material.SetTexture("_Mask", maskTexture);
        this._preview.depth = 1;
        this._unavailable.Hide();
    }
    /// <summary>
    /// Reads the pixel width and height of the thumb's UISprite.
    /// </summary>
    public Vector2 GetSize()
    {
        UISprite component = this._thumb.GetComponent<UISprite>();
        return new Vector2
        {
            x = (float)component.width,
            y = (float)component.height
        };
    }
    private void SetProgress(float progress)
    {
        // A download fraction of 0.25 becomes a bar value of 0.75; out-of-range input is clamped,
        // so 1.2 gives 0 and -0.1 gives 1.
        progress = 1f - progress;
        float progress2 = Mathf.Clamp(progress, 0f, 1f);
        this._progress = progress2;
        this._downloadProgressBar.value = this._progress;
    }
    private void SetBadge(VideoBadgeInfo.BadgeState badge)
    {
        // A repeated badge returns early, so BadgeController is only called when the badge
        // changes.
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
                case VideoBadgeInfo.BadgeState.None:
                    this._badgeController.HideBadges();
                    return;
                default:
                    return;
            }
        }
    }
    public void UpdateBadge(string collectionId, VideoListData.VideoData video)
    {
        // VideoManager decides the badge from the collection id and the video data.
        VideoBadgeInfo.BadgeState videoBadgeStateById = VideoManager.Instance.GetVideoBadgeStateById(collectionId, video);
        this.SetBadge(videoBadgeStateById);
    }
    public void UpdateState(string collectionId, VideoListData.VideoData video)
    {
        // Availability is read first because both the Downloaded branch and the default branch
        // fall back to Locked when the video is not available.
        bool isAvailable = VideoManager.Instance.IsVideoAvailable(video);
        VideoManager.VideoState videoStateById = VideoManager.Instance.GetVideoStateById(collectionId, video.Id);
        VideoManager.VideoState videoState = videoStateById;
        switch (videoState)
        {
            // A downloaded, available video shows the downloaded play sprite; an unavailable one
            // stays locked even though it is on disk.
            case VideoManager.VideoState.Downloaded:
                if (isAvailable)
                {
                    this.ReadyToPlay(false, true);
                }
                else
                {
                    this.Locked();
                }
                break;
            case VideoManager.VideoState.Downloading:
                {
                    // Downloading() sets the bar to 1 when it enters the state, so SetProgress
                    // runs after it to overwrite that with the fetched progress.
                    float videoDownloadProgress = VideoManager.Instance.GetVideoDownloadProgress(collectionId, video);
                    this.Downloading();
                    this.SetProgress(videoDownloadProgress);
                    break;
                }
            // Any other stored state is neither downloaded nor downloading, so the tile becomes
            // locked, streamable or downloadable.
            default:
                if (!isAvailable)
                {
                    this.Locked();
                }
                else if (VideoManager.Instance.StreamVideos)
                {
                    // On mobile data without Download3G, or with no connection, the tile is
                    // playable but dimmed; on a local network, or on mobile data with Download3G,
                    // it gets the normal streaming icon.
                    if ((Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork && !VideoManager.Instance.Download3G) || Application.internetReachability == NetworkReachability.NotReachable)
                    {
                        this.ReadyToStreamWithNoInternet();
                    }
                    else
                    {
                        this.ReadyToPlay(true, false);
                    }
                }
                else if (video.IsStreamOnly())
                {
                    // With streaming off globally, a stream-only video still gets the streaming
                    // play icon, with no network check.
                    this.ReadyToPlay(true, false);
                }
                else
                {
                    // Remaining available videos must be downloaded before they can play.
                    this.ReadyToDownload();
                }
                break;
        }
    }
    /// <summary>
    /// Values double as indexes into _icons, so reordering them changes which icon SetIcon shows;
    /// None matches no icon.
    /// </summary>
    private enum State
    {
        ReadyToPlay,
        ReadyToDownload,
        Downloading,
        Locked,
        None
    }
}
