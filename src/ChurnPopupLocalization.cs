using UnityEngine;

/// <summary>
/// Fills the churn popup's title, subtitle, four bullets and two button labels from localized
/// strings once, in Start. Each key is a public serialized field, so values set in the Inspector
/// override the defaults written here.
/// </summary>
public class ChurnPopupLocalization : MonoBehaviour
{
	public UILabel _title;
	public UILabel _subtitle;
    public UILabel _bullet1;
    public UILabel _bullet2;
    public UILabel _bullet3;
    public UILabel _bulelt4;
    public UILabel _cancelButton;
    public UILabel _premiumButton;

    public string churnPopupTitleKey    = "ChurnPopupTitleKey";
    public string churnPopupTextKey     = "ChurnPopupTextKey";

    public string churnPopupHighlight1Key = "ChurnPopupHighlight1Key";
    public string churnPopupHighlight2Key = "ChurnPopupHighlight2Key";

    public string churnPopupContinueButtonKey = "ChurnPopupContinueButtonKey";
    /// <summary>
    /// The cancel label is filled from the "later" button key.
    /// </summary>
    public string churnPopupCancelKey = "ChurnPopupLaterButtonKey";

    public string churnPopupBullet1Key  = "ChurnPopupBullet1Key";
    public string churnPopupBullet2Key  = "ChurnPopupBullet2Key";
    public string churnPopupBullet3Key  = "ChurnPopupBullet3Key";
    public string churnPopupBullet4Key  = "ChurnPopupBullet4Key";

	private void Start()
	{
        _title.text     = LocationProvider.Instance.GetString(churnPopupTitleKey);
        _subtitle.text  = LocationProvider.Instance.GetString(churnPopupTextKey);

        _bullet1.text = LocationProvider.Instance.GetString(churnPopupBullet1Key);
        _bullet2.text = LocationProvider.Instance.GetString(churnPopupBullet2Key);
        _bullet3.text = LocationProvider.Instance.GetString(churnPopupBullet3Key);
        _bulelt4.text = LocationProvider.Instance.GetString(churnPopupBullet4Key);

        _cancelButton.text = LocationProvider.Instance.GetString(churnPopupCancelKey);
        _premiumButton.text = LocationProvider.Instance.GetString(churnPopupContinueButtonKey);

	}
}
