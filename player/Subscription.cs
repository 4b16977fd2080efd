using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// The account and subscription area's scene parts: the paywall popups' texts, showcases and the
/// buttons their prefabs wire to a method, and the referral popup's labels.
public static partial class Scenes
{
	static partial void SubscriptionSetups()
	{
		AddParts(
			"WindowsManager._platformSubscriptionPopupPrefab _christmasPlatformSubscriptionPopupPrefab: PlatformSubscriptionPopup PlatformSubscriptionPopupLocalization PlatformSubscriptionRightMenuLocalization",
			"WindowsManager._churnPopupPrefab: ChurnPopup ChurnPopupLocalization",
			"PlatformSubscriptionPopup._carrierPopup: Animator CarrierPopupLocalization CarrierPopup",
			"ChurnPopup._carrierPopup: Animator CarrierPopupLocalization CarrierPopup",
			"SubscriptionPopupOrangeGoogleAndPartner._subscriptionItemPrefab: BoxCollider SubscriptionItemController",
			"WindowsManager._referralFreeDaysPopupPrefab: ReferralFreeDaysPopup ReferralFreeDaysLabels",
			"WindowsManager._orlandoPromotionSubscriptionPopupPrefab: Animation OrlandoPromotionSubscriptionPopup");

		// The detailed subscription popup: the apps its two menus show in turn (four, each with its
		// Animator), its buttons, and one button for each app to choose.
		Blanks.Setups["PlatformSubscriptionLeftMenuBackground"] = c => Apps(c, 4);
		Blanks.Setups["PlatformSubscriptionRightMenu"] = c => Apps(c, 4);
		Blanks.Setups["PlatformSubscriptionPopup"] = c => {
			Buttons(c, "OnSubscriptionClicked", "OnCloseClicked", "OnCloseCarrierPopupClicked");
			MethodInfo[] choices = c.GetType().GetMethods().Where(m => m.DeclaringType == c.GetType() && m.Name.StartsWith("On") && m.Name.EndsWith("Selected"))
				.OrderBy(m => m.MetadataToken).ToArray();
			for (int i = 0; i < choices.Length; i++) Button(c, "App" + (i + 1), choices[i].Name);
		};
		// The plain (not Christmas) popup has no promotion labels.
		Blanks.Setups["PlatformSubscriptionPopupLocalization"] = c => Blanks.Set(c, "limitedTimeOffer", null);
		Blanks.Setups["PlatformSubscriptionRightMenuLocalization"] = c => Blanks.Set(c, "subscriptionSubtextButton", null);
		Blanks.Setups["ChurnPopup"] = c => Buttons(c, "OnSubscriptionClicked", "OnCloseClicked", "OnCloseCarrierPopupClicked");
		// The promotion's uGUI popups: their buttons, and the billing choice's two animations.
		Blanks.Setups["OrlandoPromotionSubscriptionPopup"] = c => {
			Buttons(c, "OnSubscriptionClicked", "OnGooglePlayButtonClicked", "OnCarrierButtonClicked", "OnRestoreButtonClicked",
				"OnCloseClicked", "OnFooterButtonClicked", "OnCloseBillingSelectionClicked");
			foreach (string clip in new[] { "BillingSelectionEnable", "BillingSelectionDisable" })
				c.GetComponent<Animation>().AddClip(new AnimationClip { name = clip }, clip);
		};
		// Its main button opens the promotion's site (the settings row's link) and its footer the rules.
		Blanks.Setups["OrlandoPromotionPopup"] = c => {
			Buttons(c, "OnMainButtonClicked", "OnFooterButtonClicked");
			Blanks.Set(c, "_hotSiteUrl", "https://promotion.example");
			Blanks.Set(c, "_rulesUrl", "https://promotion.example/rules");
		};
	}

	/// A button for each handler, named after it (OnCloseClicked: Close, OnGooglePlayButtonClicked: GooglePlayButton).
	static void Buttons(Component popup, params string[] handlers)
	{
		foreach (string handler in handlers) Button(popup, handler.Substring(2).Replace("Clicked", ""), handler);
	}

	/// A child button whose click calls the popup's method, as the prefab wires it (NGUI's UIButtonMessage).
	static void Button(Component popup, string name, string method)
	{
		GameObject go = Blanks.Child(popup.gameObject, name);
		go.AddComponent<BoxCollider>();
		PrefabButton button = go.AddComponent<PrefabButton>();
		button.target = popup.gameObject;
		button.functionName = method;
	}

	/// Fills the showcase's _selectableApps with n apps, each an object with an Animator; the first is selected.
	static void Apps(Component menu, int n)
	{
		FieldInfo field = Blanks.FieldOf(menu.GetType(), "_selectableApps");
		Array apps = Array.CreateInstance(field.FieldType.GetElementType(), n);
		for (int i = 0; i < n; i++)
		{
			object app = Activator.CreateInstance(field.FieldType.GetElementType(), true);
			GameObject go = Blanks.Child(menu.gameObject, "app" + (i + 1));
			go.AddComponent<Animator>();
			Blanks.Set(app, "app", go);
			Blanks.Set(app, "isSelected", i == 0);
			apps.SetValue(app, i);
		}
		field.SetValue(menu, apps);
	}
}

/// A button that sends its click to a method of the target, as a prefab wires it.
public class PrefabButton : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		target.SendMessage(functionName);
	}
}
