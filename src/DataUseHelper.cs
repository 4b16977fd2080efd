/*
 * Asks for data-use consent as a coroutine: ShowDataUsePopup either agrees at once or shows a
 * popup and waits until one of the two handlers closes it, after which DataUseAgreed holds the
 * answer.
 */
using System.Collections;
using UnityEngine;
using Syvelix.BravaVo;

public class DataUseHelper
{
    public enum DataUseLocation
    {
        Intro,
        DownloadVideo,
        None,
        SettingsFromAgree,
    };

    private bool _dataUsePopupClosed;
    private bool _dataUseAgreed;
    
    public bool DataUseAgreed { get { return _dataUseAgreed; } }

    void DataUseAgreedHandler()
    {
        _dataUsePopupClosed = true;
        _dataUseAgreed = true;
        Debug.Log("_dataUseAgreed: "+_dataUseAgreed);
    }

    public void DataUseDisagreedHandler()
    {
        _dataUsePopupClosed = true;
        _dataUseAgreed = false;
    }

    /// <summary>
    /// Resets both flags first so a result from an earlier call can't end the wait loop or leak
    /// into DataUseAgreed.
    /// </summary>
    public IEnumerator ShowDataUsePopup(DataUseLocation location)
    {
        _dataUsePopupClosed = false;
        _dataUseAgreed = false;
        var hidePopup = NeedToHide(location);

        if (hidePopup)
        {
            _dataUsePopupClosed = true;
            _dataUseAgreed = true;
            Debug.Log("_dataUseAgreed: "+_dataUseAgreed);
            yield break;
        }
        
        WindowsManager.Instance.ShowDataUseTextPopup(DataUseAgreedHandler, DataUseDisagreedHandler, location);

        while (!_dataUsePopupClosed)
        {
            yield return null;
        }
    }

    private bool NeedToHide(DataUseLocation location)
    {
        // Intro uses its own preference key; every other location shares one. The popup is skipped
        // when the chosen key is nonzero or the device is on Wi-Fi.
        var preferenceKey = (location == DataUseLocation.Intro) ? "DataUseTextAgreedIntro"
                                                                : "DataUseTextAgreed";

        var alreadyAgreedToDataUse = PlayerPrefs.GetInt(preferenceKey, 0);
        if(alreadyAgreedToDataUse != 0 || PlatformUtils.IsConnectedViaWifi())
        {
            return true;
        }

        return false;
    }
}
