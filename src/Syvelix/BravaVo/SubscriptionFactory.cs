/*
 * Static factories that build a subscription or restore controller for each billing route. The
 * BravaVo controller serves the Google, direct-billing and carrier routes, each configured by its
 * own Setup call, while the partner, Latam, Symetix MX and KiwiSBS routes construct dedicated
 * types. Callers must handle a null return from the validated factories.
 */
using System;
using System.Collections.Generic;

namespace Syvelix.BravaVo
{
	public class SubscriptionFactory
	{
		/// <summary>
		/// The instance constructor has no state to set, since every member is static.
		/// </summary>
		public SubscriptionFactory()
		{

		}

		/// <summary>
		/// Every factory except the Symetix and KiwiSBS ones returns null when the controller fails
		/// IsValid.
		/// </summary>
		public static SubscriptionController CreateGoogleSubscriptionController(string sku)
		{
			SubscriptionController subscriptionController = new SubscriptionControllerBravaVo();
			// Setup runs before IsValid, so validity reflects the SKU just applied.
			subscriptionController.SetupGoogleSubscriptionController(sku);

			if (subscriptionController.IsValid() == false)
				return null;

			return subscriptionController;
		}

		public static SubscriptionController CreateDirectBillingSubscriptionController(
			string sku, string productTitle, string price, string period, SubscriptionController fallbackSubscriptionController)
		{
			SubscriptionController subscriptionController = new SubscriptionControllerBravaVo();
			// The fallback controller goes to Setup together with the product display fields.
			subscriptionController.SetupDirectBillingSubscriptionController(sku, productTitle, price, period, fallbackSubscriptionController);

			if (subscriptionController.IsValid() == false)
				return null;

			return subscriptionController;
		}

		public static SubscriptionController CreateCarrierSubscriptionController(string carrierSku,
			string parentalGate, List<string> dddNineDigits, string waitingTitle, string waitingMessage,
			bool hasOptin, string optinTitle, string optinMessage, SubscriptionAction.SubscriptionPopupFlowTemplate flowTemplate)
		{
			SubscriptionController subscriptionController = new SubscriptionControllerBravaVo();
			// The opt-in text and the waiting-screen strings go to the carrier setup together with
			// the flow template.
			subscriptionController.SetupCarrierBilling(carrierSku, dddNineDigits, waitingTitle, waitingMessage,
														hasOptin, optinTitle, optinMessage, flowTemplate);

			if (subscriptionController.IsValid() == false)
				return null;

			return subscriptionController;
		}

		public static SubscriptionController CreatePartnerSubscriptionController(bool isRestore, int dddLength, int phoneLength,
			string carrierId, string carrierSku, List<string> dddNineDigits, string linkText, string linkUrl, string footNote, int countryCode,
			SubscriptionAction.SubscriptionPopupFlowTemplate template, System.Action showCarrierHubAction)
		{
			// All routing inputs, including the hub callback, go straight to the partner
			// controller's constructor, so that constructor decides validity.
			SubscriptionController subscriptionController = new SubscriptionControllerPartner(isRestore, dddLength, phoneLength,
				carrierId, carrierSku, dddNineDigits, linkText, linkUrl, footNote, countryCode, template, showCarrierHubAction);

			if (subscriptionController.IsValid() == false)
				return null;

			return subscriptionController;
		}

		public static SubscriptionController CreateSubscriptionControllerLatam(bool isRestore, ShowCarrierHubAction action,
			SubscriptionAction.SubscriptionPopupFlowTemplate template, bool singleCarrier)
		{
			SubscriptionController subscriptionController = new SubscriptionControllerLatam(isRestore, action, template, singleCarrier);

			if (subscriptionController.IsValid() == false)
				return null;

			return subscriptionController;
		}

		public static SubscriptionController CreateSymetixMXSubscriptionController(ShowSubscriptionPopupAction action)
		{
			// The controller is returned without an IsValid check, so this factory never yields
			// null.
			SubscriptionController controller = new SubscriptionControllerSymetixMX(action);

			return controller;
		}

        public static RestoreController CreateRestoreSubscriptionControllerKiwiSBS(string sku)
        {
            // The controller is always built with a null second argument and the fixed Blue
            // template, whatever the caller passes.
            RestoreController controller = new RestoreControllerKiwiSBS(sku, null, SubscriptionAction.SubscriptionPopupFlowTemplate.Blue);

            return controller;
        }
	}
}
