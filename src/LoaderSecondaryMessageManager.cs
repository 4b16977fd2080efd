/*
 * Manages the loader's error label and its extra informational label. Network and server errors
 * appear at once, while corrupted-file and generic download errors start one timed coroutine that
 * escalates its message over time. Persistent PlayerPrefs flags record whether the world has
 * loaded before and whether the download-once notice is finished, and LoaderManager reads and sets
 * them during startup. HideError cancels any pending schedule and clears the error label.
 */
using System.Collections;
using UnityEngine;

public class LoaderSecondaryMessageManager : MonoBehaviour {
    /// <summary>
    /// Must not exceed the length of _scheduleTimes and _scheduleMessages.
    /// </summary>
    private const int MAX_SCHEDULE_INDEX = 3;
    private const string INTERNET_NOT_FOUND_KEY = "InternetNotFoundKey";
    private const string FIRST_TIME_INTERNET_ACCESS_KEY = "FirstAccessNoInternetKey";
    private const string SERVER_ERROR_KEY = "ServerErrorKey";
    private const string LOADER_DOWNLOAD_ONLY_ONCE_KEY = "DownloadOnlyOnceMessage";
    private const string FIRST_TIME_WORLD_LOADED_KEY = "FIRST_TIME_WORLD_LOADED";
    
    public UILabel _errorLabel;
    public UILabel _extraMessageLabel;

    private bool _isErrorMessageScheduled;

    private float[] _scheduleTimes;
    private string[] _scheduleMessages;

    private void Awake()
    {
        _isErrorMessageScheduled = false;
        // Each delay counts from the previous message, so messages appear about 10, 25 and 55
        // seconds after scheduling.
        _scheduleTimes = new[] {10f, 15f, 30f};
        _scheduleMessages = new[] {"LoadingMessage1", "LoadingMessage3", "GenericDownloadErrorKey"};
    }

	public void MarkAsDoneFirstTimeInternetAccess()
	{
		PlayerPrefs.SetInt(FIRST_TIME_WORLD_LOADED_KEY, 1);
		PlayerPrefs.Save();
	}


	public void ShowInternetNotFoundError() {
		// GetInt returns 0 for a missing key, so the first-access message is shown until
		// MarkAsDoneFirstTimeInternetAccess has run.
		if (PlayerPrefs.GetInt(FIRST_TIME_WORLD_LOADED_KEY) == 1)
		{
			ShowErrorMessage(INTERNET_NOT_FOUND_KEY);
		}
		else
		{
			ShowErrorMessage(FIRST_TIME_INTERNET_ACCESS_KEY);
		}
	}

	public void ShowServerError() {
		ShowErrorMessage(SERVER_ERROR_KEY);
	}

    public void ShowCorruptedFileError()
    {
        // The flag prevents repeated error events from stacking parallel schedules.
        if (!_isErrorMessageScheduled)
        {
            StartCoroutine(ScheduleErrorMessage());
        }
    }

    public void ShowGenericDownloadError()
    {
        if (!_isErrorMessageScheduled)
        {
            StartCoroutine(ScheduleErrorMessage());
        }
    }

    public void HideError() {
        // Stops every coroutine on this component, which cancels a running ScheduleErrorMessage;
        // the flag is then cleared so a new error can schedule again.
        StopAllCoroutines();
        _isErrorMessageScheduled = false;
        _errorLabel.text = string.Empty;
        _errorLabel.gameObject.SetActive(false);
    }

    public void ShowDownloadOnlyOnceMessage() {
        if ( !IsDownloadOnlyOnceMessageDone()) {
            _extraMessageLabel.gameObject.SetActive(true);
            _extraMessageLabel.text = DownloadingResourcesFeedback.GetDownloadOnlyOnceText();
        }
    }

    public bool IsDownloadOnlyOnceMessageDone() {
        return PlayerPrefs.GetInt(LOADER_DOWNLOAD_ONLY_ONCE_KEY,0) == 1 ? true : false;
    }

    public void MarkDownloadOnlyOnceAsDone() {
        PlayerPrefs.SetInt(LOADER_DOWNLOAD_ONLY_ONCE_KEY, 1);
        PlayerPrefs.Save();
    }

	private IEnumerator ScheduleErrorMessage()
	{
		_isErrorMessageScheduled = true;
		for (var i = 0; i < MAX_SCHEDULE_INDEX; i++)
		{
			yield return new WaitForSeconds(_scheduleTimes[i]);
			ShowErrorMessage(_scheduleMessages[i]);
		}
	}

	private void ShowErrorMessage(string messageKey) {
		_errorLabel.gameObject.SetActive(true);
		_errorLabel.text = LocationProvider.Instance.GetString(messageKey);
		// Hides the extra label so it never shows alongside an error.
		HideExtraMessage();
	}

	private void HideExtraMessage() {
	    _extraMessageLabel.gameObject.SetActive(false);
	}
}
