/*
 * Shows a promotional popup for another app. SetupPopup stores the launch identifiers, fades the
 * panel in over half a second and starts the popup's sound, which OnDestroy stops. The get button
 * logs an analytics event and hands the identifiers to TalviRixMenu.LaunchFromWagon. Closing by
 * button or by an application pause zooms the camera out, fades the panel out and closes, at most
 * once per instance.
 */
using System.Collections;
using UnityEngine;
using TalviRix;

public class TalviRixAppPopup : AbstractPopup
{
	[SerializeField]
	private string _ballonTextKey;
	[SerializeField]
	private UILabel _balloonLabel;
	[SerializeField]
	private UILabel _getButtonLabel;
	[SerializeField]
	private UIPanel _panel;

	private string _bundleId;
	private string _applicationId;
	private string _applicationUrlScheme;
	private string _storeId;

	/// <summary>
	/// Set on the first close request, so later presses or pauses do not start a second close
	/// animation.
	/// </summary>
	private bool _closing;
    [SerializeField]
    private string _audioId;

	public void SetupPopup(string bundleId, string applicationId, string applicationUrlScheme, string storeId)
	{
		_bundleId = bundleId;
		_applicationId = applicationId;
		_applicationUrlScheme = applicationUrlScheme;
		_storeId = storeId;

		StartCoroutine(_panel.AlphaFade(0f, 1f, 0.5f));
        
        AudioManager.Instance.Play(_audioId);
    }

	private void Awake()
	{
		_balloonLabel.text = LocationProvider.Instance.GetString(_ballonTextKey);
		_getButtonLabel.text = LocationProvider.Instance.GetString("TalviRixGetButtonKey");	
	
		_panel.alpha = 0;
		_closing = false;
	}
	private void OnDestroy()
	{
		AudioManager.Instance.Stop(_audioId);
	}

	public override IEnumerator Init ()
	{
		yield return null;
	}

	public override IEnumerator Exit ()
	{
		yield return null;
	}

	public void OnGetPressed()
	{
		TalviRixAnalytics analytics = new TalviRixAnalytics();
		analytics.LogPKWorldDownloadApp(_applicationId, false);
		TalviRixMenu.LaunchFromWagon(_bundleId, _applicationId, _applicationUrlScheme, _storeId);
	}

	public void OnClosePressed()
	{
		if(_closing == false)
		{
			_closing = true;
			StartCoroutine(CloseAnimation());
		}
	}

	private void OnApplicationPause(bool paused)
	{
		// An application pause counts as a close request.
		if(paused == true)
		{
			OnClosePressed();
		}		
	}

	private IEnumerator CloseAnimation()
	{
		WorldCameraController.Instance.PlayCameraZoomOut();

		// Waits for the half-second fade-out to finish before calling Close.
		yield return StartCoroutine(_panel.AlphaFade(1f, 0f, 0.5f));

		Close();
	}
}
