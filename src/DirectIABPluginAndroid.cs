/*
 * Android implementation of IDirectIABPlugin that hands each flow to the Java class named by the
 * two constants, through PluginAndroid's asynchronous static call with success and error
 * callbacks.
 */
using System;
using UnityEngine;

public class DirectIABPluginAndroid : PluginAndroid, IDirectIABPlugin 
{
    private const string javaPackageName = "com.syvelix.playkids.unityInterfaces";
    private const string javaClassName = "DirectIABPluginUnityInterface";

    public DirectIABPluginAndroid() : base(javaPackageName, javaClassName)
    {
        
    }

    public void StartVindiIABFlow(Action<string> successCallback, Action<string> errorCallback, string sku, string priceValue, 
        string productName, string period, string email)
    {
        // The method name must match the Java side, and the five strings are passed positionally
        // in this order.
        CallAsyncStaticMethod("startVindiIABFlow", successCallback, errorCallback, 
            sku, priceValue, productName, period, email);
    }


    public void StartStripeIABFlow(Action<string> successCallback, Action<string> errorCallback, string sku, string priceValue, 
        string productName, string period, string email)
    {
        CallAsyncStaticMethod("startStripeIABFlow", successCallback, errorCallback, 
            sku, priceValue, productName, period, email);
    }

}
