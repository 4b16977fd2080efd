/*
 * Starts a subscription restore. Devices in the North Latam or South Cone regions go through a
 * RestoreController built with an empty string, and all others get the partner restore popup.
 * Execute, IsValid and IsCarrier always return true.
 */
namespace Syvelix.BravaVo
{
    public class RestoreAction: ScenarioAction
    {
        public RestoreAction()
            : base()
        {
        }

        public override bool Execute()
        {
            if (LocationProvider.Instance.IsNorthLatam() || LocationProvider.Instance.IsSouthCone())
            {
                RestoreController restoreController = SubscriptionFactory.CreateRestoreSubscriptionControllerKiwiSBS(string.Empty);
                restoreController.Restore();
            }
            else
            {
                WindowsManager.Instance.ShowRestoreSubscriptionPartnerPopup();
            }
            return true;
        }
        public override bool IsValid()
        {
            return true;
        }
        public virtual bool IsCarrier(){
            return true;
        }
    }
}
