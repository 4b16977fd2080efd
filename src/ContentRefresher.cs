/*
 * Allows a forced content reload at most once every 30 minutes, using a tick timestamp stored in
 * PlayerPrefs and cached in memory. CheckForUpdate only shows the load-new-data screen when the
 * time is due. LoadOrRefreshContent forces a tree reload when the device is online and the time is
 * due, and otherwise does a normal load. Both reset the timestamp after acting.
 */
using UnityEngine;
using System;

public class ContentRefresher {
	const string LAST_UPDATE_CHECK_KEY = "LastUpdateCheckInTicks";
    const long SECONDS_TO_TICK = TimeSpan.TicksPerSecond; 
    long _lastUpdateCheckInTicks = 0L;
    /// <summary>
    /// 10,000,000 ticks per second × 1800 gives 18,000,000,000 ticks.
    /// </summary>
    long UPDATE_DELTA_TIME = SECONDS_TO_TICK * 60 * 30;//30 minutos

    public ContentRefresher() { }

   	private long LastUpdateCheckInTicks {
   		get {
   			// Zero means not read yet. A missing key yields "0", so on a first run the check is
   			// always due, and PlayerPrefs is read again on each access.
   			if(_lastUpdateCheckInTicks == 0) {
    			_lastUpdateCheckInTicks = Convert.ToInt64(PlayerPrefs.GetString(LAST_UPDATE_CHECK_KEY, "0"));
    		}
   			return _lastUpdateCheckInTicks;
   		}
   	}
    public void CheckForUpdate() {
        if(DateTime.Now.Ticks - LastUpdateCheckInTicks > UPDATE_DELTA_TIME) {
            WindowsManager.Instance.ShowLoadNewDataScreen();
            SaveUpdateCheck();
        }
    }

    public void LoadOrRefreshContent() {
        bool connected = Syvelix.BravaVo.PlatformUtils.IsConnected();
        if(connected && DateTime.Now.Ticks - LastUpdateCheckInTicks > UPDATE_DELTA_TIME) {
            MainContentController.Instance.LoadContentTree(true);
            SaveUpdateCheck();
        } else {
            MainContentController.Instance.LoadContentTree(false);
        }
    }
    
    private void SaveUpdateCheck() {
    	// Clearing the cache makes the next read return the ticks saved just below.
    	_lastUpdateCheckInTicks = 0;
        PlayerPrefs.SetString(LAST_UPDATE_CHECK_KEY, string.Format("{0}", DateTime.Now.Ticks));
        PlayerPrefs.Save();
    }
}
