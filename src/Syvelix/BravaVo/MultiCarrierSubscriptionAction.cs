/*
 * Runs a carrier subscription flow that depends on the device's location. The constructor reads
 * the single_carrier flag, which is false when absent, and builds one ShowCarrierHubAction from
 * the same context. Execute then either builds a location-specific SubscriptionController and runs
 * it, or shows that hub directly.
 */
using System.Collections.Generic;

namespace Syvelix.BravaVo
{
    public class MultiCarrierSubscriptionAction : ScenarioAction
    {
        /// <summary>
        /// Built once in the constructor and reused by both the Latam controller path and the
        /// fallback path. It is also exposed through the ShowCarrierHubAction property.
        /// </summary>
        private ShowCarrierHubAction _showCarrierHubAction;
        private Dictionary<string, object> _context;
        private bool _singleCarrier;

        public MultiCarrierSubscriptionAction(Dictionary<string, object> context)
            : base()
        {
            _context = context;
            _singleCarrier = DictionaryUtils.GetBool(context, "single_carrier", false);
            _showCarrierHubAction = new ShowCarrierHubAction(context);
        }

        public ShowCarrierHubAction ShowCarrierHubAction
        {
            get
            {
                return _showCarrierHubAction;
            }
        }

        /// <summary>
        /// The checks run in order, so country "MX" is matched before the regional checks and an MX
        /// device never reaches the Latam controller. Every path returns true, whatever the
        /// controller does.
        /// </summary>
        public override bool Execute()
        {
            if (LocationProvider.Instance.IsCountry("MX"))
            {
                ShowSymetixMXSubscriptionPopupAction showSymetixMXSubscriptionPopupAction = new ShowSymetixMXSubscriptionPopupAction(_context);
                SubscriptionController subscriptionController = SubscriptionFactory.CreateSymetixMXSubscriptionController(showSymetixMXSubscriptionPopupAction);
                subscriptionController.Execute();
            }
            else if (LocationProvider.Instance.IsNorthLatam() || LocationProvider.Instance.IsSouthCone())
            {
                // Passes the prebuilt hub action and the single_carrier flag that the constructor
                // read, with the Blue flow template fixed here.
                SubscriptionController subscriptionController =
                    SubscriptionFactory.CreateSubscriptionControllerLatam(
                    false,
                    _showCarrierHubAction,
                    SubscriptionAction.SubscriptionPopupFlowTemplate.Blue,
                    _singleCarrier
                );
                subscriptionController.Execute();
            }
            else
            {
                _showCarrierHubAction.Execute();
            }

            return true;
        }

        public override bool IsValid()
        {
            return true;
        }

        public virtual bool IsCarrier()
        {
            return true;
        }
    }
}
