/*
 * Runs a direct-billing purchase through a platform plugin, and hands over to a fallback
 * subscription controller when the plugin asks for it. Start picks the Vindi or Stripe flow from
 * the SKU and passes the product details and the logged-in user's email, which is empty when
 * nobody is logged in. If neither SKU check matches, nothing starts. The plugin reports back
 * through PurchaseSuccess, which logs analytics and marks the user subscribed, or through
 * PurchaseCancel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Syvelix.BravaVo
{
    public class SubscriptionDirectFlow : SubscriptionFlow
    {
        const string FalbackParameter = "UseFallback";
        
        string _sku;

        private string _productTitle;
        private string _price;
        private string _period;
        
        SubscriptionController _fallbackSubscriptionController;

        IDirectIABPlugin _directBillingPlugin;
        
        
        public SubscriptionDirectFlow(string sku, string productTitle, string price, string period, SubscriptionController fallbackSubscriptionController)
        {
            _sku = sku;

            _productTitle = productTitle;
            _price = price;
            _period = period;
            
            _fallbackSubscriptionController = fallbackSubscriptionController;
            
            // The plugin is created once per flow and reused by Start.
            _directBillingPlugin = DirectIABPluginFactory.Create();
        }

        public override void Start()
        {
            Debug.Log("[SubscriptionDirectFlow] Start");
            
            AnalyticsManager.Instance.LogEvent("Direct Billing Flow Start");

            var email = string.Empty;
            
            if (LoginManager.Instance.IsUserLogged())
            {
                email = LoginManager.Instance.GetUserEmail();
            }
            
            // Vindi is tested first, so a SKU that both helpers accept takes the Vindi flow.
            if (SubscriptionHelper.IsVindiSku(_sku))
            {
                _directBillingPlugin.StartVindiIABFlow(PurchaseSuccess, PurchaseCancel, _sku, _price, _productTitle, _period, email);
            }
            else if (SubscriptionHelper.IsStripeSku(_sku))
            {
                _directBillingPlugin.StartStripeIABFlow(PurchaseSuccess, PurchaseCancel, _sku, _price, _productTitle, _period, email);
            }
        }

        void PurchaseSuccess(string purchaseJson)
        {
            // The SKU used for analytics and SetSubscribed comes from the purchase JSON, not from
            // _sku.
            KiwiSubscription subscription = SubscriptionManager.JsonToKiwiSubscription(purchaseJson);
            Debug.Log("directPurchaseSucceededEvent: " + subscription);
            AnalyticsManager.Instance.LogEvent("Direct Flow - Success");
            
            var firebaseParams = new Dictionary<string, string>();
            firebaseParams.Add("produto", subscription.sku);
            firebaseParams.Add("tela", SubscriptionUtils.GetStringOrigin());
            AnalyticsManager.Instance.LogEvent("Subscription - Sucesso Asinatura", firebaseParams, 1, true);

            AnalyticsManager.Instance.LogSubscribed(subscription);
            
            // The origin is read for the event above before it is reset here.
            SubscriptionUtils.ResetOrigin();

            //set subscribed
            SubscriptionManager.Instance.SetSubscribed(SubscriptionType.DirectBilling, subscription.sku);
        }

        void PurchaseCancel(string error)
        {
            // Only a cancel whose error contains "UseFallback" continues. A plain cancel, a null
            // or empty error, or a null fallback controller ends with nothing further happening.
            if (!string.IsNullOrEmpty(error) && error.Contains(FalbackParameter))
            {
                ContinueWithFallback();
            }
        }

        private void ContinueWithFallback()
        {
            if (_fallbackSubscriptionController != null)
            {
                _fallbackSubscriptionController.Execute();
            }
        }
    }
}
