/*
 * Handles a banner's "learn more" button by recording an analytics event and then opening the URL
 * set in the inspector. Both logging helpers send the same two parameters, login state and
 * subscription state as "True" or "False" text. Both tag the event for the general and partner
 * channels.
 */
using System.Collections.Generic;
using UnityEngine;

public class ElvivoBannerController : MonoBehaviour
{
    /// <summary>
    /// Target of OpenURL; assigned in the Unity inspector.
    /// </summary>
    [SerializeField]
    private string url;

    public void OnLearnMoreClicked()
    {
        LogElvivoBannerClicked();
        Application.OpenURL(url);
    }

    public static void LogElvivoBannerClicked()
    {
        var analyticsParams = new Dictionary<string, string>();
        analyticsParams.Add("Bravavo Account", LoginManager.Instance.IsUserLogged().ToString());
        analyticsParams.Add("Subscribed", SubscriptionManager.Instance.Subscribed.ToString());
        AnalyticsManager.Instance.LogEvent("Elvivo Banner Clicked", analyticsParams, AnalyticsManager.TagType.Event | AnalyticsManager.TagType.Partner);
    }

    public static void LogElvivoCarEntered()
    {
        var analyticsParams = new Dictionary<string, string>();
        analyticsParams.Add("Bravavo Account", LoginManager.Instance.IsUserLogged().ToString());
        analyticsParams.Add("Subscribed", SubscriptionManager.Instance.Subscribed.ToString());
        AnalyticsManager.Instance.LogEvent("Elvivo Car Entered", analyticsParams, AnalyticsManager.TagType.Event | AnalyticsManager.TagType.Partner);
    }
}
