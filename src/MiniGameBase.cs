/*
 * Base for mini-games that report play sessions to analytics. Awake records the scene name. Each
 * OnEnable resets the finished flag, notes the previous scene and stamps the start time.
 * Subclasses call LogLevelChanged when a level is done, which marks the session finished, and
 * LogPlayed to send a summary with elapsed minutes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class MiniGameBase : MonoBehaviour
{
    private DateTime _gamePlayStarted;

    private bool _hasFinishedLevel;

    private string _name;

    private string _previousViewName;

    /// <summary>
    /// Sends nothing when AnalyticsManager.Instance is null.
    /// </summary>
    protected void LogPlayed(string level)
    {
        AnalyticsManager analyticsManager = AnalyticsManager.Instance;

        if (analyticsManager != null)
        {
            analyticsManager.LogEvent(
                "Game Played",
                new Dictionary<string, string>
                    {
                        {"Has Finished Level", _hasFinishedLevel.ToString()},
                        {"Level", level},
                        {"Name", _name},
                        {"Previous View Name", _previousViewName},
                        {"Time", AnalyticsHelper.DeltaTimeInMinutes(_gamePlayStarted).ToString()}
                    });
        }
    }

    protected void LogLevelChanged(string level)
    {
        // This flag is what LogPlayed later reports as Has Finished Level for the current enable
        // period.
        _hasFinishedLevel = true;
        var parameters = new Dictionary<string, string>
            {
                {"Name", _name},
                {"Level", level},
                {"Previous View Name", _previousViewName}
            };

        AnalyticsManager.Instance.LogEvent("Level Changed", parameters, AppsFlyerEvents.AchievementUnlocked);
    }

    /// <summary>
    /// A subclass declaring its own Awake or OnEnable hides these and must call the base method, or
    /// the session fields stay unset.
    /// </summary>
    protected void Awake()
    {
        _name = SceneManager.Instance.CurrentSceneName;
    }

    protected void OnEnable()
    {
        _hasFinishedLevel = false;
        _previousViewName = SceneManager.Instance.PreviousSceneName;
        _gamePlayStarted = DateTime.Now;
    }
}
