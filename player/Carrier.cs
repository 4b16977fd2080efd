using System.Linq;
using Syvelix.BravaVo;
using UnityEngine;

/// The carrier and partner billing popups as their prefabs hold them: the phone and PIN inputs,
/// the orange popups' keypads, the carrier buttons and items, the partners' data.
public static partial class Scenes
{
	/// The Brazilian carriers, as the restore popup and the partner table list them (name, carrier id).
	static readonly string[][] BrazilCarriers = { new[] { "Vivo", "1" }, new[] { "Claro", "2" }, new[] { "Oi", "4" }, new[] { "Tim", "5" } };

	static partial void CarrierSetups()
	{
		// An item's size is its box collider's.
		Blanks.Setups["SubscriptionItemController"] = c => { if (c.GetComponent<BoxCollider>() == null) c.gameObject.AddComponent<BoxCollider>(); };
		// The hub's four carrier items, Carrier1 to Carrier4.
		Blanks.Setups["SubscriptionPopupBlueCarrierHub"] = c => {
			SubscriptionItemController[] items = (SubscriptionItemController[])Blanks.Many(typeof(SubscriptionItemController), 4, "Carrier", c.gameObject);
			for (int i = 0; i < items.Length; i++) items[i].name = "Carrier" + (i + 1);
			((SubscriptionPopupBlueCarrierHub)c)._items = items;
		};
		// The blue phone popup: the area code's field in its anchor, both in the input anchor.
		Blanks.Setups["CarrierBillingPhoneInputBluePopup"] = c => {
			CarrierBillingPhoneInputBluePopup popup = (CarrierBillingPhoneInputBluePopup)c;
			popup._dddInput.transform.SetParent(popup._dddAnchor.transform);
			popup._dddAnchor.transform.SetParent(popup._inputAnchor.transform);
			popup._phoneInput.transform.SetParent(popup._inputAnchor.transform);
		};
		// A PIN has four digits.
		Blanks.Setups["CarrierBillingPinInputBluePopup"] = c => ((CarrierBillingPinInputBluePopup)c)._input.characterLimit = 4;
		Blanks.Setups["CarrierBillingPhoneInputOrangePopup"] = c => {
			CarrierBillingPhoneInputOrangePopup popup = (CarrierBillingPhoneInputOrangePopup)c;
			Keypad(popup._keyboard, Key.KeyboardMode.Phone, popup._hint, popup._ddd, popup._phone, null);
		};
		Blanks.Setups["CarrierBillingPinInputOrangePopup"] = c => {
			CarrierBillingPinInputOrangePopup popup = (CarrierBillingPinInputOrangePopup)c;
			Keypad(popup._keyboard, Key.KeyboardMode.PinCode, popup._hint, null, null, popup._pinCode);
		};
		// The restore popup's box is sized to the lengths, and so are its keys.
		Blanks.Setups["CarrierBillingRestorePhoneInputOrangePopup"] = c => {
			CarrierBillingRestorePhoneInputOrangePopup popup = (CarrierBillingRestorePhoneInputOrangePopup)c;
			PhoneInputResizer resizer = popup._resizer;
			foreach (UILabel spare in new[] { resizer._hint, resizer._ddd, resizer._phone }) spare.gameObject.SetActive(false);
			resizer._hint = popup._hint;
			resizer._ddd = popup._ddd;
			resizer._phone = popup._phone;
			resizer._keys = Keypad(popup._keyboard, Key.KeyboardMode.Phone, popup._hint, popup._ddd, popup._phone, null);
		};
		// Four carrier buttons, Carrier1 to Carrier4, each with its name's label.
		Blanks.Setups["CarrierSelectPopupBlue"] = c => Blanks.Set(c, "_carrierButtons", Enumerable.Range(1, 4).Select(i => {
			GameObject root = Blanks.Child(c.gameObject, "Carrier" + i);
			CarrierSelectPopupBlue.CarrierButton button = new CarrierSelectPopupBlue.CarrierButton();
			Blanks.Set(button, "_buttonRoot", root);
			Blanks.Set(button, "_button", root.AddComponent<Clickable>());
			root.AddComponent<BoxCollider>();
			Blanks.Set(button, "_carrierName", Blanks.Child(root, "name").AddComponent<UILabel>());
			return button;
		}).ToArray());
		// The partner restore popup offers the Brazilian carriers (phone: 55, two-digit area code, nine digits).
		Blanks.Setups["RestoreSubscriptionPopupOrangePartners"] = c => {
			RestoreSubscriptionPopupOrangePartners popup = (RestoreSubscriptionPopupOrangePartners)c;
			popup.DDD_LENGTH = 2;
			popup.PHONE_NUMBER_LENGTH = 9;
			popup.DDD_NINE_DIGITS = "11,12,13,14,15,16,17,18,19,21,22,24,27,28";
			popup.COUNTRY_CODE = 55;
			popup._itemsData = BrazilCarriers.Select(carrier => new SubscriptionItem {
				Name = carrier[0], CarrierId = int.Parse(carrier[1]), Sku = "com.syvelix.bravavo.sbs." + carrier[0].ToLowerInvariant() + ".1",
				ImageUrl = _host + "bravavo_unity/content/images/carrier_" + carrier[0].ToLowerInvariant() + "_br.png" }).ToArray();
		};
		// Mexico's restore item: Telcel, ten-digit numbers without an area code.
		Blanks.Setups["RestoreItemSymetixController"] = c => {
			Blanks.Set(c, "_isRestore", true);
			Blanks.Set(c, "_phoneLength", 10);
			Blanks.Set(c, "_title", "Telcel");
		};
		// The partners: the Brazilian carriers.
		Blanks.Setups["PartnerManager"] = c => Blanks.Set(c, "_partners", BrazilCarriers.Select(carrier => new PartnerManager.PartnerData {
			name = carrier[0], partner = (PartnerManager.Partner)System.Enum.Parse(typeof(PartnerManager.Partner), carrier[0] + "BR"),
			carrierId = long.Parse(carrier[1]), sku = "com.syvelix.bravavo.sbs." + carrier[0].ToLowerInvariant() + ".1", countryCode = "BR" }).ToArray());
	}

	/// An orange popup's keypad under its _keyboard (the keys' panel): Key1 to Key9, Key0 and
	/// KeyBack (no input: it deletes), typing into the popup's labels (the phone's or the PIN's).
	static Key[] Keypad(GameObject keyboard, Key.KeyboardMode mode, UILabel hint, UILabel ddd, UILabel phone, UILabel pinCode)
	{
		UIPanel panel = keyboard.AddComponent<UIPanel>();
		return new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0", "" }.Select(input => {
			Key key = Blanks.Child(keyboard, input.Length > 0 ? "Key" + input : "KeyBack").AddComponent<Key>();
			key._keyboardMode = mode;
			key._input = input;
			key._panel = panel;
			key._hint = hint;
			key._ddd = ddd;
			key._phone = phone;
			key._pinCode = pinCode;
			key.gameObject.AddComponent<BoxCollider>();
			Blanks.Fill(key);
			// The other mode's labels are blanks that nothing shows.
			foreach (UILabel spare in new[] { key._ddd, key._phone, key._pinCode }.Where(label => label.transform.parent == key.transform)) spare.gameObject.SetActive(false);
			key._buttonLabel.text = input;
			return key;
		}).ToArray();
	}
}
