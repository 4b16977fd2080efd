/*
 * Starts a carrier subscription by SMS for the SKU. Start registers sent and failed handlers on
 * CarrierIABManager before calling SendSMS. Either result clears both handlers, then fires
 * successEvent or failEvent with an empty error.
 */
namespace Syvelix.BravaVo
{
    public class SubscriptionCarrierFlowSMS : SubscriptionFlow
    {
        private string _sku;

        public SubscriptionCarrierFlowSMS(string sku)
        {
            _sku = sku;
        }

        public override void Start()
        {
            CarrierIABManager.smsSucceededEvent = this.SMSSent;
            CarrierIABManager.smsFailedEvent = this.SMSFail;
            CarrierIAB.SendSMS(_sku);
        }

        public void SMSSent()
        {
            RemoveSendSMSActions();
            successEvent.Fire();
        }

        public void SMSFail()
        {
            RemoveSendSMSActions();
            failEvent.Fire(string.Empty);
        }

        private void RemoveSendSMSActions()
        {
            CarrierIABManager.smsSucceededEvent = null;
            CarrierIABManager.smsFailedEvent = null;
        }
    }
}
