/*
 * Drives a video wagon whose content is a segment plus a preview texture. Enabling it hides
 * badges, spinner and retry button, registers for day and night callbacks, and starts two
 * coroutines. One draws the initial cart state once a wagon id exists. The other polls the texture
 * provider and the content controller every half second until both are ready, something has
 * failed, or the load times out. The resulting _status decides what a click does: ERROR restarts
 * loading, LOADING ignores the click, and any other status goes to the base handler.
 */
using UnityEngine;
using System.Collections;
using Spine;
using Syvelix.BravaVo;

public class SkinnableVideoWagonController : SkinnableWagonController, IDayCycleListener
{
            /// <summary>
            /// Seconds of polling after which a ready texture with a still unloaded segment ends
            /// the wait; _loadDuration grows by 0.5 per poll, so the wait ends after 241 polls
            /// (120.5 s).
            /// </summary>
            private const float _loadTimeout = 120.0f;

	public GameObject _spinObject;
	public GameObject _retryButton;
	public GameObject _imagePivot;
	public GameObject _imageObject;
	public GameObject _whiteBackground;
	public GameObject _badgesAnchor;
	private SpriteRenderer _currentWagonSprite;
            private float _loadDuration = 0.0f;

	public Color _unaviableColor = Color.white;

	private string BlueStripePosition = "blue_stripe";
	private string BannerPosition = "banner_position";

	public DoubleStateAttachments _loadingCartState;
	/// <summary>
	/// Kept out of Unity serialization, so each instance starts at the enum's default value until
	/// the coroutines or the click path set it.
	/// </summary>
	[System.NonSerialized]
	private WagonAssetStatus _status;

	public DoubleStateAttachments[] _doubleStateElements;

	new void Start()
	{
		base.Start();
		AttachObjectsToSpine();
	}

	private void OnClick()
	{
		// Clicks are acted on only while WorldManager.DragReleased is true.
		if (WorldManager.DragReleased)
		{
			if (_status == WagonAssetStatus.ERROR)
			{
				var content = MainContentController.Instance;
				var textureDP = WagonTextureDataProvider.Instance;
				try
				{
					// If this or a later call throws ItemNotFoundException, the remaining retry
					// steps are skipped and the error is logged.
					MainJsonData.SegmentData segment = MainContentController.Instance.FindSegment(WagonId);
					if (textureDP.GetStatus(WagonId) == WagonAssetStatus.ERROR)
					{
						textureDP.Load(content.GetMainJsonData(), segment);
					}

					if (!MainContentController.Instance.IsSegmentLoaded(segment))
					{
                                                // Runs on the VideoManager's coroutine host, so the
                                                // load keeps going even if this wagon's GameObject
                                                // is deactivated, which would stop coroutines
                                                // started on the wagon itself.
                                                VideoManager.Instance.StartCoroutine(LoadSegment(segment.Id));
					}

					// Polling restarts and, after one frame, sets _status to LOADING, which makes
					// further clicks do nothing until it resolves.
					StartCoroutine(CheckAssetsStatus());
				}
				catch (ItemNotFoundException e)
				{
					Debug.LogError("[VideoWagonController] Unexpected error segment not found | " + e.Message );
				}
			}
			else if (_status != WagonAssetStatus.LOADING)
			{
				AnalyticsManager.Instance.CurrentCharacter = _wagonId;
				base.OnClick();
			}
		}
	}

            /// <summary>
            /// The content controller's segment load is awaited first, so the video manager's load
            /// starts only after it finishes.
            /// </summary>
            private IEnumerator LoadSegment(string segmentId)
            {
                yield return VideoManager.Instance.StartCoroutine(MainContentController.Instance.LoadSegment(segmentId));
               
                yield return  VideoManager.Instance.StartCoroutine(VideoManager.Instance.LoadSegment(segmentId));
            }
	protected override void OnDisable()
	{
		// Unregister any tasks
		DayCycleManager.UnregisterWorldTimeListener(this);

		base.OnDisable();
	}

	private IEnumerator SetInitialSkin()
	{
		// Wait
		while (string.IsNullOrEmpty(this.WagonId))
		{
			yield return null;
		}

		// Draw
		switch (_status)
		{
			case WagonAssetStatus.LOADING:
				SetBodyState(_loadingCartState.SlotName, _loadingCartState.State2);
				StartCoroutine(CheckAssetsStatus());
				break;
			case WagonAssetStatus.ERROR:
				SetAssetsStatusError();
				SetBodyState(_loadingCartState.SlotName, _loadingCartState.State2);
				break;
			case WagonAssetStatus.SUCCESS:
				SetBodyState(_loadingCartState.SlotName, _loadingCartState.State1);
				break;
			default:
				SetBodyState(_loadingCartState.SlotName, _loadingCartState.State1);
				break;
		}
	}
	void OnEnable()
	{
		// Badges start hidden and are shown again by UpdateFlag, which the base OnEnable call at
		// the end of this method triggers.
		_badges.HideBadges ();

		// Register a task
		DayCycleManager.RegisterWorldTimeListener(this);
		if (_spinObject != null)
		{
			_spinObject.SetActive(false);
		}

		if (_retryButton != null)
		{
			_retryButton.SetActive(false);
		}

		// Setup things
		StartCoroutine(SetInitialSkin());
		StartCoroutine(CheckAssetsStatus());
		// The base OnEnable subscribes UpdateFlag to lock, unlock, badge and language events and
		// runs it, which here starts UpdateFlagState.
		base.OnEnable();
	}

	public void HandleDay()
	{
		StartCoroutine(TurnLight(false));
	}

	public void HandleNight()
	{
		StartCoroutine(TurnLight(true));
	}

	/// <summary>
	/// Night (on) puts State1 on every element and day puts State2; through SetBodyState, an
	/// element with an empty SlotName switches the whole skin instead.
	/// </summary>
	public IEnumerator TurnLight(bool on)
	{
		// Skeletal animation Start() occurs after wagon OnEnable(), 
		// which is the first time this function is called, yield
		// so this function just executes after skeletal animation Start.
		yield return null;

		if (on)
		{
			foreach (var element in _doubleStateElements)
			{
				SetBodyState(element.SlotName, element.State1);
			}
		}
		else
		{
			foreach (var element in _doubleStateElements)
			{
				SetBodyState(element.SlotName, element.State2);
			}
		}
	}

	private void AttachObjectsToSpine()
	{
		// The badge anchor rides the blue stripe slot and the preview image pivot rides the banner
		// slot, so both move with the skeleton.
		var slot = _skeletonAnimation.skeleton.FindSlot(this.BlueStripePosition);
		slot.Attachment = new GameObjectAttachment(_badgesAnchor, "Badge");

		slot = _skeletonAnimation.skeleton.FindSlot(this.BannerPosition);
		slot.Attachment = new GameObjectAttachment(_imagePivot.gameObject, "PreviewBanner");
	}

	protected override void UpdateFlag()
	{
		StartCoroutine(UpdateFlagState());
	}

	private void SetAssetsStatusError()
	{
		// The error state hides the spinner, image and background, shows retry, tints the skeleton
		// and sets ERROR, which makes the next click retry the load.
		_spinObject.SetActive(false);
		_imageObject.SetActive(false);
		_whiteBackground.SetActive(false);
		_retryButton.SetActive(true);
		ApplySpineColor(_skeletonAnimation, _unaviableColor);
		_imageObject.SetActive(false);
		_status = WagonAssetStatus.ERROR;
	}

	private void SetAssetsStatusLoading()
	{
		_retryButton.SetActive(false);
		_spinObject.SetActive(true);
		_imageObject.SetActive(false);
		_whiteBackground.SetActive(false);
	}

	private void SetAssetsStatusSuccess()
	{
		_imageObject.SetActive(true);
		// Reading material gives this renderer its own material instance, so the texture is set
		// only on this wagon's image.
		_imageObject.GetComponent<Renderer>().material.mainTexture = WagonTextureDataProvider.Instance.GetTexture(WagonId);
		SetBodyState(_loadingCartState.SlotName, _loadingCartState.State1);
		if (_spinObject != null)
		{
			_spinObject.SetActive(false);
		}
		if (_retryButton != null)
		{
			_retryButton.SetActive(false);
		}
		_whiteBackground.SetActive(true);
		ApplySpineColor(_skeletonAnimation, Color.white);
		_status = WagonAssetStatus.SUCCESS;
		// Runs after _status is SUCCESS, so the badges refresh once the content is ready.
		UpdateFlag();
	}

	private IEnumerator CheckAssetsStatus()
	{
                    // Resetting the counter gives each call its own timeout, and the first yield
                    // delays the LOADING state by one frame.
                    _loadDuration = 0.0f;
                
		yield return null;
		_status = WagonAssetStatus.LOADING;
		ApplySpineColor(_skeletonAnimation, _unaviableColor);

		MainJsonData.SegmentData segment = MainContentController.Instance.FindSegment(WagonId);

		// Loops while the texture is still loading or the segment is unloaded; each pass shows the
		// spinner and waits 0.5 s.
		while (WagonTextureDataProvider.Instance.GetStatus(_wagonId) == WagonAssetStatus.LOADING
			|| !MainContentController.Instance.IsSegmentLoaded(segment.Id))
		{
			SetAssetsStatusLoading ();
                            float waitTime = 0.5f;
			yield return new WaitForSeconds(waitTime);

                            // A failed segment ends polling at once, without adding to the timeout
                            // counter.
                            if (MainContentController.Instance.IsSegmentLoadFailed(segment)) {
                                break;
                            }
                            else {
                                _loadDuration += waitTime;
                                
                                // Se passar do tempo de timeout sem erro e a animacao nao conseguiu baixar,
                                // destrava a barra de loading e exibe a posterizacao.
                                if (WagonTextureDataProvider.Instance.GetStatus(_wagonId) == WagonAssetStatus.SUCCESS 
                                    && !MainContentController.Instance.IsSegmentLoaded(segment.Id)
                                    && _loadDuration > _loadTimeout)
                                {
                                break;
                                }
                            }
		}

		// A texture error, a failed segment or a still unloaded segment each lead to the error
		// state, so a timeout exit ends here; for example, a texture at SUCCESS with the segment
		// unloaded after 120.5 s shows the retry button.
		if (WagonTextureDataProvider.Instance.GetStatus(_wagonId) == WagonAssetStatus.ERROR 
                        || MainContentController.Instance.IsSegmentLoadFailed(segment)
                        || !MainContentController.Instance.IsSegmentLoaded(segment))
		{
			SetAssetsStatusError();
		}
		else
		{	
			SetAssetsStatusSuccess();
		}

		yield return null;
	}

	private IEnumerator UpdateFlagState()
	{
		yield return StartCoroutine(WaitForValidId());
		yield return StartCoroutine(WaitForSegmentLoaded());

		// The flag is read only after an id exists and its segment is loaded; Free, New and Ready
		// each show their own label, and any other state hides the badges.
		WagonBadgeInfo.FlagState badge = BadgeManager.GetWagonState(_wagonId);
		switch (badge)
		{
			case WagonBadgeInfo.FlagState.Free:
				_badges.SetFreeVideoLabel();
				break;
			case WagonBadgeInfo.FlagState.New:
				_badges.SetNewVideoLabel();
				break;
			case WagonBadgeInfo.FlagState.Ready:
				_badges.SetVideoReadyLabel();
				break;
			default:
				_badges.HideBadges();
				break;
		}
	}

	private IEnumerator WaitForValidId()
	{
		while (string.IsNullOrEmpty(_wagonId))
		{
			yield return null;
		}
	}

	private IEnumerator WaitForSegmentLoaded()
	{
		bool isSegmentLoaded = false;
		// An ItemNotFoundException is logged as a warning and the lookup is retried next frame, so
		// this waits until the segment reports loaded.
		while (!isSegmentLoaded)
		{
			try
			{
				isSegmentLoaded = MainContentController.Instance.IsSegmentLoaded(_wagonId);
			}
			catch (ItemNotFoundException ex)
			{
				Debug.LogWarning(ex.Message);
			}

			yield return null;
		}
	}

	public int GetWidth()
	{
		// Width of the image mesh's world bounds, truncated by the int cast; for example, 3.8
		// gives 3.
		return (int)_imageObject.GetComponent<MeshRenderer>().bounds.size.x;
	}

	private void SetBodyState(string slotName, string state)
	{
		// An empty slot name means the state is a skin name applied to the whole skeleton;
		// otherwise it is an attachment name placed in that slot, and unknown slots are skipped.
		if (string.IsNullOrEmpty(slotName))
		{
			_skeletonAnimation.skeleton.SetSkin(state);
		}
		else if (IsExistingSlot(slotName))
		{
			_skeletonAnimation.skeleton.SetAttachment(slotName, state);
		}
	}

	private bool IsExistingSlot(string slotName)
	{
		var slot = _skeletonAnimation.skeleton.FindSlot(slotName);
		if (slot != null)
		{
			return true;
		}
		return false;
	}
}
