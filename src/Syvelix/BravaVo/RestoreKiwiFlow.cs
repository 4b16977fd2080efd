/*
 * Restores a subscription either from the store or from a provider by SKU list. It shows the
 * success popup or an alert when the caller reports the outcome.
 */
namespace Syvelix.BravaVo
{
    public class RestoreKiwiFlow : RestoreFlow
    {
        string[] _skus;

        private SubscriptionAction.SubscriptionPopupFlowTemplate _flowTemplate;

        public RestoreKiwiFlow(string[] skus, SubscriptionAction.SubscriptionPopupFlowTemplate flowTemplate)
        {
            _skus = skus;
            _flowTemplate = flowTemplate;
        }

        public override void Start() 
        {
            // No provider SKUs: the store's subscription is restored.
            if (_skus == null)
            {
                SubscriptionManager.Instance.RestoreSubscription();
                return;
            }
            // With SKUs given, the Kiwi manager restores them against the MOZCA_FORTUMO platform
            // type.
            KiwiManager.Instance.RestoreSubscription(_skus, KiwiManager.EPlatformType.MOZCA_FORTUMO);
        }

        void RestoreSuccess()
        {
            successEvent.Fire();
        }

        void RestoreFail(string error)
        {
            failEvent.Fire(error);
        }

        public override void OnSubscribeSuccess()
        {
            WindowsManager.Instance.ShowCarrierBillingSuccessPopup(_flowTemplate, true);
        }

        public override void OnSubscribeError()
        {
            // Failure shows a one-button alert built from localization keys, with a null callback.
            WindowsManager.Instance.ShowAlertPopupOneButton("AlertPopupOneButtonSubscriptionErrorTitle", "AlertPopupOneButtonSubscriptionErrorMsg", "OK", null);
        }
    }
}
