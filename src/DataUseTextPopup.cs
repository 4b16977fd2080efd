/*
 * Shows a yes/no data-use prompt. SetupPopup stores the caller's agree and disagree callbacks and
 * the location the popup was opened from, fills the localized texts, and wires the two buttons and
 * the back button. Agree and Disagree each close the popup, play the select sound when an
 * AudioManager exists, then fire the matching callback. The location also decides whether the back
 * button and the escape key can decline: opening from SettingsFromAgree hides the back button, and
 * LateUpdate then skips escape handling.
 */
using UnityEngine;
using System.Collections;
using System;


public class DataUseTextPopup : AbstractPopup
{
    public const string DataUseTextAgreedKey = "DataUseTextAgreed";
    public const string DataUseTextAgreedIntroKey = "DataUseTextAgreedIntro";

    public UIPanel _panel;
    public SettingsScreenBackButtonController _backButtonController;
    public Clickable _agreeButton;
    public Clickable _disagreeButton;
    public Clickable _clickHereButton;
    public UILabel _text;
    public UILabel _title;
    public UILabel _agreeButtonLabel;
    public UILabel _disagreeButtonLabel;
    /// <summary>
    /// Localization key for the body text; the same key is read for every location.
    /// </summary>
    const string MessageKey = "WifiOffMessageKey";
    private System.Action OnAgree;
    private System.Action OnDisagree;
    private DataUseHelper.DataUseLocation _dataUseLocation;

    public void SetupPopup(Action agreeCallback, Action disagreeCallback, DataUseHelper.DataUseLocation location)
    {
        OnAgree = agreeCallback;
        OnDisagree = disagreeCallback;
        _dataUseLocation = location;
        _text.text = LocationProvider.Instance.GetString(MessageKey);
        _backButtonController.SetAlpha(1);
        // The back button starts visible and counts as a decline; the SettingsFromAgree branch
        // below overrides this.
        _backButtonController.SetTouchNotification(Disagree);

        if ( location == DataUseHelper.DataUseLocation.SettingsFromAgree)
        {
            _backButtonController.SetAlpha(0);
            _backButtonController.gameObject.SetActive(false);
        }

        _title.text = LocationProvider.Instance.GetString("SettingsMenuItemDataPolicy");
        _agreeButtonLabel.text = LocationProvider.Instance.GetString("Yes");
        _disagreeButtonLabel.text = LocationProvider.Instance.GetString("No");

        _agreeButton.AddMethodToCallOnClick(Agree);
        _disagreeButton.AddMethodToCallOnClick(Disagree);
    }

    public void LateUpdate()
    {
        // Escape handling follows the back button: outside SettingsFromAgree the escape key
        // declines, and inside it escape is not routed to Disagree.
        if (_dataUseLocation != DataUseHelper.DataUseLocation.SettingsFromAgree)
        {
            UpdateEscapeButton(Disagree);
        }
    }

    public override IEnumerator Init()
    {
        yield return null;
    }

    public override IEnumerator Exit()
    {
        yield return null;
    }

    public void Disagree()
    {
        // The popup is closed before the callback fires, so the callback runs after Close has been
        // called.
        Close();
        
        if (AudioManager.Instance != null)
        	AudioManager.Instance.Play("Select");

        OnDisagree.Fire();
    }

    public void Agree()
    {
        Close();

        if (AudioManager.Instance != null)
			AudioManager.Instance.Play("Select");

        OnAgree.Fire();
    }

    public void ClickHere()
    {

    }
}
