/*
 * Legal or privacy text popup with two setups. The callback version is for agreement: it labels
 * the buttons accept and decline and routes them to Agree and Disagree. Both close the popup, play
 * the select sound when an AudioManager exists, and fire the matching callback. The parameterless
 * version is read-only: the back button closes the popup and a single OK button remains. For the
 * LegalFortumoFr type, the scrollable text is filled from a text asset and the agree/disagree
 * buttons are not wired.
 */
using UnityEngine;
using System.Collections;
using System;

public class LegalTextPopup : AbstractPopup
{
    public enum LegalTextType
    {
        Legal,
        LegalFortumoFr,
        Privacy
    }

    public const string LegalTextAgreedKey = "LegalTextAgreed";
    public const string PrivacyTextAgreedKey = "PrivacyTextAgreed";

    public UIPanel _panel;
    public SettingsScreenBackButtonController _backButtonController;
    public Clickable _agreeButton;
    public Clickable _disagreeButton;
    public ScrollableText _scrollableText;
    public UILabel _agreeButtonLabel;
    public UILabel _disagreeButtonLabel;
    public TextAsset _legalTextFortumoFr;

    public LegalTextType _type;

    private Action OnAgree;
    private Action OnDisagree;

    public void SetupPopup(Action agreeCallback, Action disagreeCallback)
    {
        OnAgree = agreeCallback;
        OnDisagree = disagreeCallback;

        switch (_type)
        {
            case LegalTextType.LegalFortumoFr:
                _scrollableText.Setup(_legalTextFortumoFr);
                break;
        }

        if (_type != LegalTextType.LegalFortumoFr)
        {
            _agreeButtonLabel.text = LocationProvider.Instance.GetString("LegalTextAgreementAccept");
            _disagreeButtonLabel.text = LocationProvider.Instance.GetString("LegalTextAgreementDecline");

            _agreeButton.AddMethodToCallOnClick(Agree);
            _disagreeButton.AddMethodToCallOnClick(Disagree);
        }
    }

    public void SetupPopup()
    {
        OnAgree = null;
        OnDisagree = null;

        switch (_type)
        {
            case LegalTextType.LegalFortumoFr:
                _scrollableText.Setup(_legalTextFortumoFr);
                break;
        }

        _backButtonController.SetAlpha(1);
        _backButtonController.SetTouchNotification(Close);

        if (_type != LegalTextType.LegalFortumoFr && _agreeButton != null && _disagreeButton != null)
        {
            _agreeButtonLabel.text = LocationProvider.Instance.GetString("LegalTextAgreementOK");

            _agreeButton.AddMethodToCallOnClick(Agree);
            _disagreeButton.AddMethodToCallOnClick(Disagree);

            // Hides Decline; the remaining button runs Agree, which still records the agreement
            // count for Legal and Privacy.
            _disagreeButton.gameObject.SetActive(false);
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
        Close();
        
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.Play("Select");
        }

        OnDisagree.Fire();
    }

    public void Agree()
    {
        // Each agreement increments a per-type counter in PlayerPrefs, so the stored value counts
        // agreements (0 becomes 1 on the first) rather than being a flag.
        var key = string.Empty;
        switch (_type)
        {
            case LegalTextType.Privacy:
                key = PrivacyTextAgreedKey;
                break;

            case LegalTextType.Legal:
                key = LegalTextAgreedKey;
                break;
        }
        var val = PlayerPrefs.GetInt(key, 0);
        PlayerPrefs.SetInt(key, val + 1);
        // Saved at once so the count persists even if the app stops before PlayerPrefs would
        // otherwise be written.
        PlayerPrefs.Save();

        Close();
        
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.Play("Select");
        }

        OnAgree.Fire();
    }
}
