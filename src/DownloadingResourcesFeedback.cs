/*
 * Shows a one-time download notice and keeps a done flag in PlayerPrefs. While the flag is unset,
 * ShowDownloadOnlyOnceMessage shows the popup; otherwise it calls onFinished at once. Setting the
 * flag is left to MarkDownloadOnlyOnceAsDone.
 */
using UnityEngine;
using Syvelix.BravaVo;
using System;

public class DownloadingResourcesFeedback
{
#region Constants
	/// <summary>
	/// A localization key for the message text, separate from the PlayerPrefs key that stores the
	/// done flag.
	/// </summary>
	private const string DOWNLOAD_ONLY_ONCE_KEY = "DownloadOnlyOnceMessage";
	public const string WORLD_DOWNLOAD_ONLY_ONCE_KEY = "WorldDownloadOnlyOnceMessage";
#endregion

#region Public Static Methods
	public static string GetDownloadOnlyOnceText()
	{
		return LocationProvider.Instance.GetString(DOWNLOAD_ONLY_ONCE_KEY);
	}

	public static bool IsDownloadOnlyOnceMessageDone()
	{
		// Returns true once the message has been marked done.
		return (PlayerPrefs.GetInt(WORLD_DOWNLOAD_ONLY_ONCE_KEY, 0) == 1);
	}

	public static void MarkDownloadOnlyOnceAsDone()
	{
		PlayerPrefs.SetInt(WORLD_DOWNLOAD_ONLY_ONCE_KEY, 1);
		PlayerPrefs.Save();
	}

	public static void ShowDownloadOnlyOnceMessage(Action onFinished)
    {
        if (!IsDownloadOnlyOnceMessageDone())
        {
            WindowsManager.Instance.ShowDownloadResourcesPopup(GetDownloadOnlyOnceText(), onFinished);
        }
        else
        {
            onFinished.Fire();
        }
	}
#endregion
}
