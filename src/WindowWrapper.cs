/*
 * Holds a popup's window and a collider, logs the popup name to Crashlytics on Start, and forwards
 * clicks to an optional outside-click action that a popup can assign.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WindowWrapper : MonoBehaviour
{
    public Collider _collider;
    public GameObject _windowHolder;

    private Action _closeWhenClickOutside;
    private AbstractPopup _popup;

    public Action CloseWhenClickOutside
    {
        get
        {
            return _closeWhenClickOutside;
        }

        set
        {
            _closeWhenClickOutside = value;
        }
    }

    public GameObject WindowHolder
    {
        get
        {
            return _windowHolder;
        }
    }

    public AbstractPopup Popup
    {
        get
        {
            return _popup;
        }

        set
        {
            _popup = value;
        }
    }

    // Use this for initialization
    public void Start ()
    {
        // Popup must be assigned before this runs, since its name is read here.
        CrashlyticsPlugin.Log("Popup", _popup.name);
    }

    public void DisableColider()
    {
        _collider.enabled = false;
    }

    public void OnClick()
    {
        // Without an assigned action, a click does nothing.
        if(_closeWhenClickOutside != null)
        {
            _closeWhenClickOutside.Invoke();
        }
    }
}
