/*
 * Purchase action for one subscription SKU. The constructor reads product_sku from the context and
 * builds a controller through SubscriptionFactory. Vindi or Stripe SKUs get a direct-billing
 * controller wrapping a Google fallback controller; other SKUs get a Google controller. Execute
 * starts the purchase either directly or behind a parental gate, depending on the subscription
 * origin.
 */
namespace Syvelix.BravaVo
{
	using System.Collections.Generic;
	using UnityEngine;

	public class SubscriptionAction : ScenarioAction
	{
		public enum SubscriptionPopupFlowTemplate
		{
			Blue,
			Orange
		}

		public const string SkuKey = "product_sku";
		public const string FlowTemplateKey = "flow_template";
		public const string SkuFallbackKey = "product_sku_fallback";
		public const string ProductTtleKey = "product_title";
		public const string ProductPriceKey = "product_price";
		public const string ProductPeriodKey = "product_period";
		private const string FlowTemplateBlue = "blue";
		private const string FlowTemplateOrange = "orange";

		protected SubscriptionController _subscriptionController;
		protected SubscriptionController _fallbackSubscriptionController;
		private string _sku;
		private string _skuFallback;
		protected SubscriptionPopupFlowTemplate _flowTemplate;
		private bool _nativeCall;

		public SubscriptionAction(Dictionary<string, object> context, string sku = "", bool nativeCall = false)
		{
			_nativeCall = nativeCall;
			// The SKU comes from the context's product_sku entry, so a caller that wants a
			// specific SKU puts it there, as the per-button copies in ShowSubscriptionPopupAction
			// do.
			_sku = DictionaryUtils.GetString(context, SkuKey);

			_flowTemplate = GetFlowTemplate(context);

			if (IsDirectBilling())
			{
				_skuFallback = DictionaryUtils.GetString(context, SkuFallbackKey);
				string title = DictionaryUtils.GetString(context, ProductTtleKey);
				string price = DictionaryUtils.GetString(context, ProductPriceKey);
				string period = DictionaryUtils.GetString(context, ProductPeriodKey);
				_fallbackSubscriptionController = SubscriptionFactory.CreateGoogleSubscriptionController(_skuFallback);
				_subscriptionController = SubscriptionFactory.CreateDirectBillingSubscriptionController(_sku, title, price, period, _fallbackSubscriptionController);
			}
			else
			{
				_subscriptionController = SubscriptionFactory.CreateGoogleSubscriptionController(_sku);
			}

			// These analytics flags are reset on every construction, including each button action
			// built for a popup.
			AnalyticsManager.Instance.IsCarrierFlow = false;
			AnalyticsManager.Instance.HasOptin = false;
		}

		public SubscriptionPopupFlowTemplate FlowTemplate
		{
			get { return _flowTemplate; }
		}

		private bool IsDirectBilling()
		{
			return SubscriptionHelper.IsVindiSku(_sku) || SubscriptionHelper.IsStripeSku(_sku);
		}

		public override bool Execute()
		{
			if (_subscriptionController != null)
			{
				// Free-play and account-trial origins subscribe at once, and any other origin
				// shows the parental gate with OnSubscribe as its callback. True is returned as
				// soon as either path starts, before any purchase result is known.
				if (SubscriptionUtils.Origin == SubscriptionUtils.OriginType.FreePlay ||
				    SubscriptionUtils.Origin == SubscriptionUtils.OriginType.AccountTrial)
				{
					OnSubscribe();
				}
				else
				{
					WindowsManager.Instance.ShowParentalGateOrangePopup(OnSubscribe);
				}

				return true;
			}

			return false;
		}

		private void OnSubscribe()
		{
			if (_nativeCall)
			{
				AnalyticsManager.Instance.NativePopupFlow = true; 
				AnalyticsManager.Instance.SubscriptionPopupType = "Native";
			}

			if (IsDirectBilling())
			{
				_subscriptionController.Execute();
			}
			else
			{
				_subscriptionController.Execute();
			}
		}
		public override bool IsValid()
		{

			return _subscriptionController != null;
		}
		public virtual bool IsCarrier()
		{
			return false;
		}

		public static SubscriptionPopupFlowTemplate GetFlowTemplate(Dictionary<string, object> context)
		{
			SubscriptionPopupFlowTemplate result = SubscriptionPopupFlowTemplate.Blue;

			// Only the exact, case-sensitive string "orange" selects Orange. A missing key, a
			// non-string value or any other text gives Blue.
			if (context.ContainsKey(FlowTemplateKey) && string.Equals(context[FlowTemplateKey] as string, FlowTemplateOrange))
			{
				result = SubscriptionPopupFlowTemplate.Orange;
			}

			return result;
		}

	}
}
