/*
 * Builds the parameters for the subscription banner event from a color template and the current
 * purchase flow.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class KiwiAnalyticsTool {
	/* Subscription Events Start */

	public static Dictionary <string , string> BuildShowSubscriptionBannerEvent(string colorTemplate, bool isOnlineChar=false)
    {
    	// A carrier flow with opt-in gives "optin", a carrier flow without it gives "carrier", and
    	// anything else gives "google".
    	string purchaseMethod = AnalyticsManager.Instance.IsCarrierFlow ? 
                                    AnalyticsManager.Instance.HasOptin ? "optin" : "carrier" 
                                    : "google";
    	
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		// colorTemplate must not be null. "Blue" lowers to "blue" and becomes "native"; "Red"
		// becomes "red".
		colorTemplate = colorTemplate.ToLower();
    	
    	if (colorTemplate.Equals("blue"))
        {
            colorTemplate = "native";
        } 
    	
		parameters.Add("popup_template", colorTemplate);
    	parameters.Add("purchase_type", purchaseMethod);
		return parameters;
    }
}
