/*
 * Provides location resolving on Android by naming a Java interface class to PluginAndroid and
 * forwarding each call to one of its static methods. RetrieveLocationCode calls asynchronously
 * with success and error callbacks; RetrieveDeviceLocationCode calls synchronously.
 */
using UnityEngine;
using System;

public class LocationResolverPluginAndroid : PluginAndroid, ILocationResolverPlugin {
    
    private const string javaPackageName = "com.syvelix.playkids.unityInterfaces";
    private const string javaClassName = "LocationResolverPluginUnityInterface";

    public LocationResolverPluginAndroid() : base(javaPackageName, javaClassName) {}

    public void RetrieveLocationCode(Action<string> successAction, Action<string> errorAction) {
       
        base.CallAsyncStaticMethod ("retrieveLocationCode", successAction, errorAction);
    }

    public string RetrieveDeviceLocationCode() {
        return base.CallStaticMethod<string>("retrieveDeviceLocationCode");
    }
}
