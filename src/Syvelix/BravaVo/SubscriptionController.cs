/*
 * Base subscription controller. It is valid by default, and Execute and every Setup method do
 * nothing. Subclasses override the parts they use, so a caller can call any Setup on any
 * controller.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Syvelix.BravaVo
{
    public class SubscriptionController
    {
        /// <summary>
        /// Subclasses that need setup return false until it has happened.
        /// </summary>
        public virtual bool IsValid()
        {
            return true;
        }

        public virtual void Execute()
        {
        }

        public virtual void SetupGoogleSubscriptionController(string sku)
        {
        }

        /// <summary>
        /// fallbackSubscriptionController is only passed along; here nothing uses it.
        /// </summary>
        public virtual void SetupDirectBillingSubscriptionController(string sku, string productTitle, string price,
            string period, SubscriptionController fallbackSubscriptionController)
        {
        }

        public virtual void SetupCarrierBilling(string sku, List<string> dddNineDigits, string waitingTitle,
            string waitingMessage, bool hasOptin, string optinTitle, string optinMessage,
            SubscriptionAction.SubscriptionPopupFlowTemplate flowTemplate)
        {
        }
    }
}
