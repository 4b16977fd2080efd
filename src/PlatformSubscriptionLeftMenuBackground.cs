/*
 * Tracks which of several apps is selected in the popup's main window. It drives each app's
 * Animator "isSelected" flag and tints a shared background sprite with the chosen app's colour.
 */
using System;
using UnityEngine;

public class PlatformSubscriptionLeftMenuBackground : MonoBehaviour {
    [Serializable]
    public class SelectableApp
    {
        public GameObject app;
        public Color backgroundColor;
        public bool isSelected;
    }

    [SerializeField]
    private UISprite _background;
    [SerializeField]
    private bool _isFirstPlay;
    [SerializeField]
    private SelectableApp[] _selectableApps;

    /// <summary>
    /// Needs at least one entry. The first app's Animator gets its initial selection and the
    /// first-play flag, which is then cleared so later SelectApp calls send false.
    /// </summary>
    void Awake () {
        var animator = _selectableApps [0].app.GetComponent<Animator> ();
        animator.SetBool ("isSelected", _selectableApps [0].isSelected);
        animator.SetBool ("isFirstPlay", _isFirstPlay);
        _isFirstPlay = false;
    }

    public int GetSelectedAppId ()
    {
        if (_selectableApps != null) {
            for (int i = 0; i < _selectableApps.Length; i++) {
                if (_selectableApps [i].isSelected) {
                    return i;
                }
            }
        }
        // -1 means no entry is flagged or the array is missing.
        return -1;
    }

    public void SelectApp (int id)
    {
        _selectableApps [0].app.GetComponent<Animator> ().SetBool ("isFirstPlay", _isFirstPlay);

        // Ids at or beyond the array length are ignored. Otherwise the selection is exclusive, so
        // exactly one entry ends up flagged.
        if (_selectableApps != null && id < _selectableApps.Length) {
            for (int i = 0; i < _selectableApps.Length; i++) {
                _background.color = _selectableApps[id].backgroundColor;
                _selectableApps [i].isSelected = (i == id);
                if (_selectableApps [i].app != null) {
                    _selectableApps [i].app.GetComponent<Animator> ().SetBool ("isSelected", _selectableApps [i].isSelected);
                }
            }
        }
    }
}
