/*
 * Turns raw numbers into coarse text buckets, and elapsed time into minutes, for analytics. The
 * GetValueRange overloads either floor a value to a multiple of a step or pick a slot among
 * explicit bounds. FormatRange then prints the pair as "low : high", except that a negative pair
 * is printed closer-to-zero first. A value of zero yields "0" before any bucketing.
 */
using System;
using UnityEngine;

public class AnalyticsHelper
{
    public static float DeltaTimeInMinutes(DateTime date)
    {
        var deltaTime = DateTime.Now - date;
        // Clamps elapsed seconds to 0..86400, so a future date gives 0 and anything older than a
        // day gives 1440 minutes.
        float deltaTimeInSeconds = Mathf.Clamp((float) deltaTime.TotalSeconds, 0f, System.Convert.ToSingle(TimeSpan.FromDays(1f).TotalSeconds));
        return deltaTimeInSeconds / 60f;
    }

    public static string GetValueRange(float value, params float[] ranges)
    {
        if (value == 0)
        {
            return "0";
        }

        // Keeps the last bound the value reaches, or stays 0 below the first bound. E.g. with
        // ranges {0,10,20}, 15 gives "10 : 20". 25 reaches the last bound, so the previous bound
        // is used and it also gives "10 : 20".
        var currentRangeId = 0;
        for (int i = 0; i < ranges.Length; i++)
        {
            if (value >= ranges[i])
            {
                currentRangeId = i;
            }
        }

        var nextRangeId = currentRangeId + 1;

        if (nextRangeId >= ranges.Length)
        {
            var previousRangeid = currentRangeId - 1;

            return ranges[previousRangeid] + " : " + ranges[currentRangeId];
        }

        return ranges[currentRangeId] + " : " + ranges[nextRangeId];
    }

    public static string GetValueRange(int value, int range)
    {
        if (value == 0)
        {
            return "0";
        }
        // Floors toward zero to a multiple of range, which must be non-zero. 27 with range 10
        // gives "20 : 30"; -27 gives -20 and -10, printed "-10 : -20".
        var value1 = (value - value % range);
        var value2 = value1 + range;
        return FormatRange(value1, value2);
    }

    public static string GetValueRange(float value, float range)
    {
        if (value == 0)
        {
            return "0";
        }

        var value1 = (value - value % range);
        var value2 = value1 + range;
        return FormatRange(value1, value2);
    }

    public static string GetValueRange(float value, int range)
    {
        return GetValueRange(Mathf.RoundToInt(value), range);
    }

    public static string GetValueRangeWithLimit(int value, int range, int limit = Int32.MaxValue)
    {
        return GetValueRange(Mathf.Min(value, limit), range);
    }

    public static string FormatRange(int value1, int value2)
    {

        if (value1 < 0 && value2 < 0)
        {
            return value1 > value2 ? value1 + " : " + value2 : value2 + " : " + value1;
        }

        return value1 > value2 ? value2 + " : " + value1 : value1 + " : " + value2;
    }

    public static string FormatRange(float value1, float value2)
    {

        if (value1 < 0 && value2 < 0)
        {
            return value1 > value2 ? value1 + " : " + value2 : value2 + " : " + value1;
        }

        return value1 > value2 ? value2 + " : " + value1 : value1 + " : " + value2;
    }
}
