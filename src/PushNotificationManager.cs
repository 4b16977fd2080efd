using UnityEngine;

public class PushNotificationManager : MonoBehaviour
{
    private static PushNotificationManager _instance;
    public static PushNotificationManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PushNotificationManager();
            }

            return _instance;
        }
    }

    AndroidJavaObject _pushNotifications;
    public PushNotificationManager()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            #if !UNITY_EDITOR && UNITY_ANDROID
            AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass pushNotificationsClass = new AndroidJavaClass("com.syvelix.playkids.PushNotificationSettings");
            if (pushNotificationsClass != null)
            {
                _pushNotifications = pushNotificationsClass.CallStatic<AndroidJavaObject>("instance", activity);
            }
            #endif
        }
    }

    public bool IsEnabled()
    {
        return _pushNotifications.Call<bool>("isEnabled");
    }

    public void Enable()
    {
        _pushNotifications.Call("enable");
    }

    public void Disable()
    {
        _pushNotifications.Call("disable");
    }

    /// <summary>
    /// Toggles the push notification.
    /// </summary>
    /// <returns><b>true</b> when notifications are enabled. <b>false</b> otherwise.</returns>
    public bool Toggle()
    {
        if (IsEnabled())
        {
            //Android 4.3 always returns isEnabled == false right after someone disabled the notification
            Debug.Log("Disabled");
            Disable();
            return false;
        }
        else
        {
            Debug.Log("Enabled");
            Enable();
            return true;
        }
    }
}
