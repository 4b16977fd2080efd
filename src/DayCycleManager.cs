/*
 * Tracks day versus night from the local clock and tells registered listeners when it flips; the
 * cached state and listener list are static, and Update polls every frame.
 */
using Syvelix.BravaVo;
using System;
using System.Collections.Generic;
using UnityEngine;

public class DayCycleManager : MonoBehaviour
{
    private const int NightBeginsAt = 19;
    private const int DayBeginsAt = 6;

    static bool _cachedIsNight = false;
    static bool _lauchedIsNight = false;
    static List<IDayCycleListener> _dayCycleListeners = new List<IDayCycleListener>();

    public static bool CachedIsNight
    {
        get
        {
            return _cachedIsNight;
        }
    }

    void Awake()
    {
        _cachedIsNight = IsNight();
        _lauchedIsNight = _cachedIsNight;

        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Restores the value seen at launch, so if the period changed meanwhile the next Update
    /// notices the difference and notifies listeners.
    /// </summary>
    void OnEnable()
    {
        _cachedIsNight = _lauchedIsNight;
    }

    void OnDestroy()
    {
        _dayCycleListeners.Clear();
    }

    void Update()
    {
        CheckDayNightState();
    }

    void CheckDayNightState()
    {
        if (_cachedIsNight != IsNight())
        {
            _cachedIsNight = IsNight();

            foreach (var listener in _dayCycleListeners)
            {
                HandleTime(listener, _cachedIsNight);
            }
        }
    }

    /// <summary>
    /// Night runs from 19:00 to 05:59 local time: hour 18 is day, 19 and 5 are night, 6 is day.
    /// </summary>
    public static bool IsNight()
    {
        var currentTime = DateTime.Now;
        return currentTime.Hour >= NightBeginsAt || DateTime.Now.Hour < DayBeginsAt;
    }

    public static void RegisterWorldTimeListener(IDayCycleListener listener)
    {
        _dayCycleListeners.Add(listener);
        // A new listener is told the current state right away instead of waiting for the next
        // change.
        HandleTime(listener, _cachedIsNight);
    }

    public static void UnregisterWorldTimeListener(IDayCycleListener listener)
    {
        _dayCycleListeners.Remove(listener);
    }

    static void HandleTime(IDayCycleListener timeListener, bool isNight)
    {
        if (isNight)
            timeListener.HandleNight();
        else
            timeListener.HandleDay();
    }
}
