/*
 * Fills the carrier popup's title, two button labels and footer with localized strings once at
 * Start. Each string is looked up by a key the inspector can override, and any label left
 * unassigned is skipped, so the popup works with a subset of these texts.
 */
using UnityEngine;

public class CarrierPopupLocalization : MonoBehaviour {

    public UILabel title;

    [SerializeField]
    private UILabel leftButton;

    [SerializeField]
    private UILabel rightButton;

    [SerializeField]
    private UILabel footer;

    /// <summary>
    /// These defaults apply unless the inspector overrides the key fields.
    /// </summary>
    [SerializeField]
    private string titleKey = "CarrierPopupTitleKey";
    [SerializeField]
    private string leftButtonKey = "CarrierPopupLeftButtonKey";
    [SerializeField]
    private string rightButtonKey = "CarrierPopupRightButtonKey";
    [SerializeField]
    private string footerKey = "CarrierPopupFooterKey";

    void Start()
    {
        if (title != null)
        {
            title.text = LocationProvider.Instance.GetString(titleKey);
        }

        if (leftButton != null)
        {
            leftButton.text = LocationProvider.Instance.GetString(leftButtonKey);
        }

        if (rightButton != null)
        {
            rightButton.text = LocationProvider.Instance.GetString(rightButtonKey);
        }

        if (footer != null)
        {
            footer.text = LocationProvider.Instance.GetString(footerKey);
        }
    }
}
