using System.Collections.Generic;

namespace Syvelix.BravaVo
{
	public class RestoreFactory
	{
		public RestoreFactory()
		{

		}

		public static RestoreController CreateRestoreController(string carrierSku, List<string> dddNineDigits, SubscriptionAction.SubscriptionPopupFlowTemplate flowTemplate)
		{
			bool fr = LocationProvider.Instance.IsCountry("FR");
		    bool gb = LocationProvider.Instance.IsCountry("GB");
            RestoreController restoreController = null;

            // France and Great Britain restore through the payment backend using all provider
            // SKUs, Fortumo for France and Boku for Great Britain; countries with carrier billing
            // use carrier restore, the others the store's.
            if (fr || gb)
			{
                string[] skus = fr == true ? FortumoManager.Instance.Skus : BokuManager.Instance.Skus;
				restoreController = new RestoreControllerKiwi(skus, flowTemplate);
			}
			else if (LocationProvider.Instance.CurrentCarrierBillingLocation == null)
			{
				// Without carrier billing in the country the purchase is the store's.
				restoreController = new RestoreControllerKiwi(null, flowTemplate);
			}
			else
			{
				restoreController = new RestoreControllerCarrier(carrierSku, dddNineDigits, flowTemplate);
			}

			// An invalid controller comes back as null, so callers must check for null.
			if (restoreController.IsValid() == false)
				return null;

			return restoreController;
		}
	}
}
