/*
 * Toggles whether videos are streamed and keeps this button's state in step with VideoManager.
 * Awake subscribes UpdateButtonStatus to the stream-mode change event and syncs once. OnDestroy
 * unsubscribes. A release flips the mode and refreshes three other singleton buttons.
 */
using UnityEngine;

public class DownloadButton : DualStateButton
{
    #region Lifecycle

    private void Awake()
    {
        if(VideoManager.Instance != null)
        {
            VideoManager.Instance.OnStreamVideoChange += UpdateButtonStatus;

            UpdateButtonStatus();
        }
    }

    private void OnDestroy()
    {
        if (VideoManager.Instance != null)
        {
            VideoManager.Instance.OnStreamVideoChange -= UpdateButtonStatus;
        }
    }

    #endregion

    #region Public methods

    private void OnPress(bool isDown)
    {
		// Logged on every OnPress call, press and release alike.
		LogFeatureHit(this.name, FeatureBase.ContextState.ParentMenu);

        base.OnPress(isDown);

        if(!isDown && VideoManager.Instance != null)
        {
            if(AudioManager.Instance != null)
            {
                AudioManager.Instance.Play("Select");
            }

            VideoManager.Instance.ChangeStreamMode(!VideoManager.Instance.StreamVideos);
	        RandomTvButton.Instance.Refresh();
			ShopCartButton.Instance.Refresh();
			GoPremiumButton.Instance.Refresh();
        }
    }

    #endregion

    #region Auxiliar methods

    /// <summary>
    /// StreamVideos true shows the button Off; false shows it On.
    /// </summary>
    private void UpdateButtonStatus()
    {
        if (VideoManager.Instance.StreamVideos)
        {
            SetOff(false);
        }
        else
        {
            SetOn(false);
        }
    }

    #endregion
}
