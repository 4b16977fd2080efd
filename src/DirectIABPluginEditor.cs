/*
 * Implementation of IDirectIABPlugin that logs the flow name and then reports "UseFallback"
 * through the error callback. None of its three methods calls the success callback or uses the
 * other arguments.
 */
using System;
using UnityEngine;

public class DirectIABPluginEditor : IDirectIABPlugin
{
    public void StartDirectIABFlow(Action<string> successCallback, Action<string> errorCallback, string sku, string priceValue,
        string productName, string period, string email)
    {
        Debug.Log("StartDirectIABFlow!");

        errorCallback.Fire("UseFallback");
    }

    public void StartVindiIABFlow(Action<string> successCallback, Action<string> errorCallback, string sku, string priceValue,
        string productName, string period, string email)
    {
        Debug.Log("StartVindiIABFlow!");

        errorCallback.Fire("UseFallback");
    }

    public void StartStripeIABFlow(Action<string> successCallback, Action<string> errorCallback, string sku, string priceValue,
        string productName, string period, string email)
    {
        Debug.Log("StartStripeIABFlow!");

        errorCallback.Fire("UseFallback");
    }
}
