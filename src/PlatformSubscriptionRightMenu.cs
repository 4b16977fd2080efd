/*
 * Keeps an exclusive selection over the app icons of the popup's right menu and mirrors it into
 * each icon's Animator "isSelected" flag. The popup reads the selected id and the app count from
 * here to drive its automatic cycle.
 */
using System;
using UnityEngine;

public class PlatformSubscriptionRightMenu : MonoBehaviour {
    [Serializable] private class SelectableApp
    {
        public GameObject app;
        public bool isSelected;
    }

    [SerializeField]
    private SelectableApp[] _selectableApps;

    void Awake()
    {
        if (_selectableApps != null)
        {
            // Starts with the first app selected, so the popup's cycle begins at index 0.
            SelectApp(0);
        }
    }

    public int GetSelectedAppId()
    {
        if (_selectableApps != null)
        {
            for (int i = 0; i < _selectableApps.Length; i++)
            {
                if (_selectableApps [i].isSelected)
                {
                    return i;    
                }
            }
        }
        return -1;
    }

    public void SelectApp(int id)
    {
        if (_selectableApps != null && id < _selectableApps.Length)
        {
            for (int i = 0; i < _selectableApps.Length; i++)
            {
                _selectableApps[i].isSelected = (i == id);
                if (_selectableApps [i].app != null)
                {
                    _selectableApps [i].app.GetComponent<Animator> ().SetBool ("isSelected", _selectableApps [i].isSelected);    
                }
            }
        }
    }

    public int GetNumberOfApps()
    {
        // Throws if the array is unassigned; the popup's cycle wraps back to 0 at this count.
        return _selectableApps.Length;
    }
}
