/*
 * Describes a subscription popup as a scenario action built from a string-keyed context
 * dictionary. BuildShowSubscriptionPopupAction reads the template key and picks a concrete
 * subclass. Each subclass constructor sets _template and its texts, and usually calls SetButtons,
 * which turns up to three button SKU entries into Button objects paired with SubscriptionAction
 * instances. IsValid checks the title, buttons and actions together. Only when that passes does
 * Execute record analytics and hand this object to SubscriptionManager.
 */
namespace Syvelix.BravaVo
{
	using System.Collections.Generic;
	using UnityEngine;

	public abstract class ShowSubscriptionPopupAction : ScenarioAction
	{
		/// <summary>
		/// The member a subclass constructor picks is sent to analytics through ToString() in
		/// Execute, so renaming a member changes the logged popup type.
		/// </summary>
		public enum SubscriptionPopupTemplate
		{
			White,
			Purple,
			Orange,
			OrangeGooglePlay,
			OrangeGoogleAndPartner,
			WhiteGoogleAndPartner,
			OrangeFortumo,
			Web,
			CarrierHub,
			SymetixMX,
			PlarformSubscription,
			Churn,
			OrlandoPromotion
		}

		public const string TemplateKey = "template";
		protected const string ShowPopupCloseKey = "popup_show_close";
		protected const string PopupCloseOnClickOutside = "popup_close_on_click_outside";
		protected const string PopupTitleKey = "popup_title";
		protected const string PopupSubtitleKey = "popup_subtitle";
		protected const string PopupImageKey = "popup_dvds";
		public const string ButtonCreditCardSubtitleKey = "popup_creditcard_button_subtitle";
		public const string Button1TextAKey = "popup_button_1_text_a";
		public const string Button1TextBKey = "popup_button_1_text_b";
		public const string Button1CrossedPriceKey = "popup_crossed_price_1";
		public const string Button1SkuKey = "popup_button_1_sku";
		public const string Button1SkuFallbackKey = "popup_button_1_sku_fallback";
		protected const string Button1NonRenewingDaysKey = "popup_button_1_nonrenewing_days";
		public const string Button1PeriodKey = "popup_button_1_period";

		public const string Button2TextAKey = "popup_button_2_text_a";
		public const string Button2TextBKey = "popup_button_2_text_b";
		public const string Button2CrossedPriceKey = "popup_crossed_price_2";
		public const string Button2SkuKey = "popup_button_2_sku";
		public const string Button2SkuFallbackKey = "popup_button_2_sku_fallback";
		protected const string Button2NonRenewingDaysKey = "popup_button_2_nonrenewing_days";
		public const string Button2PeriodKey = "popup_button_2_period";

		public const string Button3TextAKey = "popup_button_3_text_a";
		public const string Button3TextBKey = "popup_button_3_text_b";
		public const string Button3CrossedPriceKey = "popup_crossed_price_3";
		public const string Button3SkuKey = "popup_button_3_sku";
		public const string Button3SkuFallbackKey = "popup_button_3_sku_fallback";
		protected const string Button3NonRenewingDaysKey = "popup_button_3_nonrenewing_days";
		public const string Button3PeriodKey = "popup_button_3_period";

		/// <summary>
		/// Values accepted for the template key. The factory switch matches them exactly and
		/// case-sensitively, and some strings map to the same subclass.
		/// </summary>
		public const string TemplatePurple = "purple";
		public const string TemplateWhite = "white";
		public const string TemplateOrange = "orange";
		public const string TemplateOrangeGooglePlay = "orangegoogleplay";
		public const string TemplateOrangeGoogleAndPartner = "orange_google_and_partner";
		public const string TemplateOrangePartnerRestore = "orangegoogleplaypartnerrestore";
		public const string TemplateOrangeFortumo = "orangefortumo";
		public const string TemplateOrangeBoku = "orangeboku";
		public const string TemplateWeb = "web";
		public const string TemplateSymetixMX = "telcelmx";
		public const string TemplateWhiteGoogleAndPartner = "white_google_and_partner";
		public const string TemplatePlatformSubscription = "detailed_subscription";
		public const string TemplateChurn = "churn";
		public const string TemplateOrlandoPromotion = "orlando_promotion";

		protected SubscriptionPopupTemplate _template;
		protected string _title;
		protected string _subtitle;
		/// <summary>
		/// Stays true unless button 1 is present, because SetButtons reads both close flags only
		/// inside that branch.
		/// </summary>
		protected bool _closeEnabled = true;
		protected bool _closeWhenClickedOutside;
		protected string _restoreButtonText;
		protected string OptionTextKey = "popup_option_text";

		/// <summary>
		/// Each button stays null unless its SKU key exists in the context, and IsValid requires at
		/// least one to be non-null.
		/// </summary>
		protected Button _button1;
		protected Button _button2;
		protected Button _button3;

		/// <summary>
		/// Paired one to one with the buttons above and set in the same SetButtons branch.
		/// </summary>
		protected SubscriptionAction _subscriptionAction01;
		protected SubscriptionAction _subscriptionAction02;
		protected SubscriptionAction _subscriptionAction03;

		public ShowSubscriptionPopupAction(Dictionary<string, object> context)
		{
			_type = ActionType.ShowSubscriptionPopup;
		}

		public SubscriptionPopupTemplate Template
		{
			get
			{
				return _template;
			}
		}

		public string Title
		{
			get { return _title; }
		}

		public string Subtitle
		{
			get { return _subtitle; }
		}

		public bool CloseEnabled
		{
			get { return _closeEnabled; }
		}

		public bool CloseWhenClickedOutside
		{
			get { return _closeWhenClickedOutside; }
		}

		public string RestoreButtonText
		{
			get { return _restoreButtonText; }
		}

		public Button Button1
		{
			get { return _button1; }
		}

		public Button Button2
		{
			get { return _button2; }
		}

		public Button Button3
		{
			get { return _button3; }
		}

		public SubscriptionAction SubscriptionAction01
		{
			get { return _subscriptionAction01; }
		}

		public SubscriptionAction SubscriptionAction02
		{
			get { return _subscriptionAction02; }
		}

		public SubscriptionAction SubscriptionAction03
		{
			get { return _subscriptionAction03; }
		}

		public static ShowSubscriptionPopupAction BuildShowSubscriptionPopupAction(Dictionary<string, object> context)
		{
			ShowSubscriptionPopupAction result = null;

			// A missing template key falls back to white, while a present non-string value makes
			// the cast throw InvalidCastException. A null value or any unknown string reaches the
			// default branch and also builds the white popup.
			string template = context.ContainsKey(TemplateKey) ? (string)context[TemplateKey] : TemplateWhite;
			switch (template)
			{
				case TemplateWeb:
					result = new ShowWebSubscriptionPopupAction(context);
					break;

				case TemplatePurple:
					result = new ShowPurpleSubscriptionPopupAction(context);
					break;

				case TemplateOrangeGooglePlay:
					result = new ShowOrangeGooglePlaySubscriptionPopupAction(context);
					break;

				case TemplateOrangeGoogleAndPartner:
				case TemplateOrangePartnerRestore:
					result = new ShowOrangeGoogleAndPartnerPopupAction(context);
					break;

				case TemplateOrangeFortumo:
					result = new ShowOrangeFortumoSubscriptionPopupAction(context);
					break;

				// The Boku string builds the same subclass as the Fortumo string.
				case TemplateOrangeBoku:
					result = new ShowOrangeFortumoSubscriptionPopupAction(context);
					break;

				case TemplateOrange:
					result = new ShowOrangeSubscriptionPopupAction(context);
					break;

				case TemplateSymetixMX:
					result = new ShowSymetixMXSubscriptionPopupAction(context);
					break;

				case TemplateWhiteGoogleAndPartner:
					result = new ShowWhiteGoogleAndPartnerPopupAction(context);
					break;

				case TemplatePlatformSubscription:
					result = new ShowPlatformSubscriptionPopupAction(context);
					break;

				case TemplateChurn:
					result = new ShowChurnPopupAction(context);
					break;

				case TemplateOrlandoPromotion:
					result = new ShowOrlandoPromotionSubscriptionPopupAction(context);
					break;

				case TemplateWhite:
				default:
					result = new ShowWhiteSubscriptionPopupAction(context);
					break;
			}

			return result;
		}

		/// <summary>
		/// Handles buttons 1, 2 and 3 in order, building each button whose SKU key is present, plus
		/// the SubscriptionAction that buys it. A missing key leaves that button and its action
		/// null.
		/// </summary>
		protected void SetButtons(Dictionary<string, object> context)
		{
			if (context.ContainsKey(Button1SkuKey))
			{
				_closeEnabled = DictionaryUtils.GetBool(context, ShowPopupCloseKey, true);
				_closeWhenClickedOutside = DictionaryUtils.GetBool(context, PopupCloseOnClickOutside, false);
				string text = DictionaryUtils.GetString(context, Button1TextAKey);
				string price = DictionaryUtils.GetString(context, Button1TextBKey);
				string crossedPrice = DictionaryUtils.GetString(context, Button1CrossedPriceKey);
				string sku = DictionaryUtils.GetString(context, Button1SkuKey);
				_button1 = new Button(text, price, crossedPrice, sku);
				// With an empty SKU the shared context is passed on unchanged, so it must already
				// hold a product_sku entry or the index below throws KeyNotFoundException.
				// Otherwise a copy has product_sku replaced by this button's SKU value.
				Dictionary<string, object> cloneContext = new Dictionary<string, object>();
				if (sku.Equals(string.Empty))
				{
					cloneContext = context;
				}
				else
				{
					cloneContext = cloneContextWithSku(context, Button1SkuKey);
				}

				// SubscriptionAction takes its SKU from the product_sku entry of the dictionary it
				// receives, so each button needs its own copy. Example: popup_button_1_sku "a" and
				// popup_button_2_sku "b" give two copies whose product_sku are "a" and "b".
				SubscriptionAction action = new SubscriptionAction(cloneContext, (string)cloneContext["product_sku"]);
				if (action != null)
				{
					_subscriptionAction01 = action;
                }
			}

			if (context.ContainsKey(Button2SkuKey))
			{
				string text = DictionaryUtils.GetString(context, Button2TextAKey);
				string price = DictionaryUtils.GetString(context, Button2TextBKey);
				string crossedPrice = DictionaryUtils.GetString(context, Button2CrossedPriceKey);
				string sku = DictionaryUtils.GetString(context, Button2SkuKey);
				_button2 = new Button(text, price, crossedPrice, sku);

				Dictionary<string, object> cloneContext = new Dictionary<string, object>();

				if (sku.Equals(string.Empty))
				{
					cloneContext = context;
				}
				else
				{
					cloneContext = cloneContextWithSku(context, Button2SkuKey);
				}

				SubscriptionAction action = new SubscriptionAction(cloneContext, (string) cloneContext["product_sku"]);
				if (action != null)
				{
					_subscriptionAction02 = action;
				}
			}

			if (context.ContainsKey(Button3SkuKey))
			{
				string text = DictionaryUtils.GetString(context, Button3TextAKey);
				string price = DictionaryUtils.GetString(context, Button3TextBKey);
				string crossedPrice = DictionaryUtils.GetString(context, Button3CrossedPriceKey);
				string sku = DictionaryUtils.GetString(context, Button3SkuKey);
				_button3 = new Button(text, price, crossedPrice, sku);

				Dictionary<string, object> cloneContext = new Dictionary<string, object>();

				if (sku.Equals(string.Empty))
				{
					cloneContext = context;
				}
				else
				{
					cloneContext = cloneContextWithSku(context, Button3SkuKey);
				}

				SubscriptionAction action = new SubscriptionAction(cloneContext, (string)cloneContext["product_sku"]);
				if (action != null)
				{
					_subscriptionAction03 = action;
				}
			}
		}

		public override bool IsValid()
		{
			// result collects failures and is inverted at the end. The popup is invalid when the
			// title is null or empty, any present button fails its SKU check, no button exists, or
			// any present action has no controller. Example: a title with only button 2, whose SKU
			// is valid and whose controller was built, passes.
			bool result = false;

			if (string.IsNullOrEmpty(_title))
			{
				Debug.LogWarning("Subscription popup error: title");
				result = true;
			}

			result |= (_button1 != null) && !_button1.IsValid();
			result |= (_button2 != null) && !_button2.IsValid();
			result |= (_button3 != null) && !_button3.IsValid();

			if (_button1 == null && _button2 == null && _button3 == null)
			{
				result = true;
			}

            // Null actions are skipped, and the loop stops at the first invalid one because a
            // single failure decides the result.
            SubscriptionAction[] actions = new SubscriptionAction[] {_subscriptionAction01, _subscriptionAction02, _subscriptionAction03};

			foreach (var action in actions)
			{
				if (action != null && !action.IsValid())
				{
					result = true;
					break;
				}
			}

			return !result;
		}

		public override bool Execute()
		{
			if (IsValid())
			{
				// The popup type must be stored before the event parameters are built, because the
				// "Popup Type" entry is read back from AnalyticsManager.
				AnalyticsManager.Instance.SubscriptionPopupType = _template.ToString();
				Dictionary<string, string> dict = new Dictionary<string, string>();
				dict.Add("Trigger", AnalyticsManager.Instance.SubscriptionTrigger);
				dict.Add("Popup Type", AnalyticsManager.Instance.SubscriptionPopupType);
				AnalyticsManager.Instance.LogEvent("Show Subscription Popup", dict, AnalyticsManager.WorldType.none, false);
                AnalyticsManager.Instance.NativePopupFlow = false;
				SubscriptionManager.Instance.ShowSubscriptionPopup(this);
				return true;
			}
			// An invalid popup returns false here without logging the event or showing anything.
			return false;
		}

		//Cria um dictionary clone do context , porém com um novo product_sku
		private Dictionary<string, object> cloneContextWithSku(Dictionary<string, object> context , string key)
		{
			// This is a shallow copy: nested dictionaries and other reference values stay shared
			// with the original. context[key] throws if the key is missing, but SetButtons calls
			// this only after checking for it.
			Dictionary<string, object> cloneContext = new Dictionary<string, object>();

			foreach (KeyValuePair<string, object> pair in context)
			{
				cloneContext.Add(pair.Key , pair.Value);
			}
			cloneContext["product_sku"] = context[key];

			return cloneContext;
		}

		/// <summary>
		/// Returns true when any present button has a carrier sku.
		/// </summary>
		public virtual bool HaveCarrierButtonSku()
		{
			bool result = false;

			// The test is a case-sensitive substring match anywhere in the SKU, so "x_sbs_y"
			// counts but "SBS" does not. Null buttons are skipped.
			if (_button1 != null) result |= _button1.Sku.Contains("sbs");
			if (_button2 != null) result |= _button2.Sku.Contains("sbs");
			if (_button3 != null) result |= _button3.Sku.Contains("sbs");

			return result;
		}

		/// <summary>
		/// Holds the values SetButtons reads from the text A, text B, crossed price and SKU keys.
		/// Only the SKU takes part in validation.
		/// </summary>
		public class Button
		{

			public Button(string text, string price, string slashedPrice, string sku)
			{
				_text = text;
				_price = price;
				_slashedPrice = slashedPrice;
				_sku = sku;
			}

			string _text;

			public string Text
			{
				get { return _text; }
			}

			string _price;

			public string Price
			{
				get { return _price; }
			}

			string _slashedPrice;

			public string SlashedPrice
			{
				get { return _slashedPrice; }
			}

			string _sku;

			public string Sku
			{
				get { return _sku; }
			}

			/// <summary>
			/// Valid exactly when PriceUtils.IsValidSku accepts the SKU. Text and prices are not
			/// checked.
			/// </summary>
			public bool IsValid()
			{
				bool result = false;

				if (!PriceUtils.IsValidSku(_sku))
				{
					Debug.LogWarning("Subscription popup error: invalid button sku");
					result = true;
				}

				return !result;
			}
		}
	}
}
