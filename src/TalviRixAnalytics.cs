/*
 * Sends app-launcher events through AnalyticsManager to the TYPE_FLURRY bit only. The two app
 * methods send the app name and a source that depends on whether the button opened the app.
 */
using TalviRix;
using System.Collections.Generic; 

using UnityEngine;

public class TalviRixAnalytics : TalviRixAnalyticsInterface
{

    public  void LogPKWorldOpenApp(string app, bool openedByPKWButton = true)
    {
       Dictionary < string , string> parameters = new Dictionary<string, string>();
       parameters.Add("Application", app);
       // The source is the button when the flag is true, which is the default, and "Wagon" when it
       // is false.
       if (openedByPKWButton)
       {
           parameters.Add("Source", "PlayKids World Button");
       } else
       {
           parameters.Add("Source", "Wagon");
       }
        
       AnalyticsManager.Instance.LogEvent("PKWorld Open App", parameters, AnalyticsManager.TYPE_FLURRY, true);
    }

    public void LogPKWorldDownloadApp(string app, bool openedByPKWButton = true)
    {
       Dictionary < string , string> parameters = new Dictionary<string, string>();
       parameters.Add("Application", app);
       if (openedByPKWButton)
       {
           parameters.Add("Source", "PlayKids World Button");
       } else
       {
           parameters.Add("Source", "Wagon");
       }

        AnalyticsManager.Instance.LogEvent("PKWorld Download App", parameters, AnalyticsManager.TYPE_FLURRY, true);
    }

    public  void LogPKWorldPopupOpen()
    {
        // The dictionary stays empty, so LogEvent sends an empty map.
        Dictionary < string , string> parameters = new Dictionary<string, string>();
        AnalyticsManager.Instance.LogEvent("PKWorld Popup Open", parameters, AnalyticsManager.TYPE_FLURRY, true);
    }
}
