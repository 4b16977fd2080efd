/*
 * Answers every location request with the fixed code "BR". RetrieveLocationCode calls the success
 * action at once and never calls the error action.
 */
using UnityEngine;
using System;

public class LocationResolverPluginEditor : ILocationResolverPlugin {

    private string _countryCode = "BR";

    public void RetrieveLocationCode (Action<string> successAction, Action<string> errorAction) {
        successAction.Fire(_countryCode);
    }
    
    public string RetrieveDeviceLocationCode() {
        return _countryCode;
    }
}
