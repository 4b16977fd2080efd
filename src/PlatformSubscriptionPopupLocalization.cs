/*
 * Localizes the platform subscription popup on Start. The right menu app description, the title
 * and three bullets are always written. The fourth bullet, the restore button and the limited-time
 * offer label are written only when assigned. Each label's text comes from its matching public
 * key, which the inspector can override.
 */
using UnityEngine;

public class PlatformSubscriptionPopupLocalization : MonoBehaviour {
    public string appTitleRightMenuKey = "PlatformSubscriptionPKAppTitleKey";

    public string mainTitleKey = "PlatformSubscriptionTitlePKKey";
    public string bullet1Key = "PlatformSubscriptionTitlePKBullet1Key";
    public string bullet2Key = "PlatformSubscriptionTitlePKBullet2Key";
    public string bullet3Key = "PlatformSubscriptionTitlePKBullet3Key";
    public string bullet4Key = "PlatformSubscriptionTitlePKBullet4Key";

    public string limitedTimeOfferKey = "BlackFridayLimitedKey";

    public string restoreButtonKey = "PlatformPopupRestoreButtonKey";

    public UILabel rightMenuAppDescription;

    public UILabel title;

    public UILabel bullet1;

    public UILabel bullet2;
    
    public UILabel bullet3;

    public UILabel bullet4;

    public UILabel limitedTimeOffer;

    public UILabel restoreButton;

    // Use this for initialization
    void Start ()
    {
        // These five labels have no null check, so each must be assigned in the scene or Start
        // throws before the optional labels are filled.
        rightMenuAppDescription.text = LocationProvider.Instance.GetString(appTitleRightMenuKey);
        title.text = LocationProvider.Instance.GetString(mainTitleKey);
        bullet1.text = LocationProvider.Instance.GetString(bullet1Key);
        bullet2.text = LocationProvider.Instance.GetString(bullet2Key);
        bullet3.text = LocationProvider.Instance.GetString(bullet3Key);

        if (bullet4 != null)
        {
            bullet4.text = LocationProvider.Instance.GetString(bullet4Key);
        }

        if (restoreButton != null)
        {
            restoreButton.text = LocationProvider.Instance.GetString(restoreButtonKey);
        }

        if (limitedTimeOffer != null)
        {
            limitedTimeOffer.text = LocationProvider.Instance.GetString(limitedTimeOfferKey);
        }
    }
}
