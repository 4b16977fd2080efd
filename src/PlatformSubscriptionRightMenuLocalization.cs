/*
 * Writes the right menu's header, subscribe button and button subtext from localized strings at
 * Start, skipping unassigned labels. The subscribe button text is treated as a format string with
 * a discount value inserted.
 */
using UnityEngine;

public class PlatformSubscriptionRightMenuLocalization : MonoBehaviour {
    public string DetailedSubscriptionHeaderKey = "DetailedSubscriptionHeaderKey";
    public string DetailedSubscriptionButton = "DetailedSubscriptionButton";
    public string PromotionSubtextKey = "ChristmasGoPremiumButtonTitleKey";

    public UILabel header;

    public UILabel subscriptionButton;

    public UILabel subscriptionSubtextButton;

    // Use this for initialization
    void Start () {
        
        if (header != null)
        {
            header.text = LocationProvider.Instance.GetString(DetailedSubscriptionHeaderKey);
        }

        if (subscriptionButton != null)
        {
            subscriptionButton.text = GetTextWithChristmasPercentageDiscount(LocationProvider.Instance.GetString(DetailedSubscriptionButton));
        }


        if (subscriptionSubtextButton != null)
        {
            subscriptionSubtextButton.text = LocationProvider.Instance.GetString(PromotionSubtextKey);
        }
    }

    private string GetTextWithChristmasPercentageDiscount(string text) 
    {
        // The localized text's {0} placeholder receives this string, which is replaced with a
        // different value when the location code is MX. Text without braces passes through
        // unchanged, and stray braces throw a FormatException.
        var discount = "42"; 

        if (LocationProvider.Instance.CurrentContentLocation.LocationCode.Equals("MX"))
        {
            discount = "50";
        }

        return string.Format(text, discount);
    }
}
