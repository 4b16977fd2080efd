namespace Syvelix.BravaVo.PartnersFlow
{
    /// <summary>
    /// States of the partner subscription popup flow; only OnEnter is required, and unused inputs
    /// are ignored by default.
    /// </summary>
    public abstract class APartnerSubscriptionState : IPartnerSubscriptionState<PartnerSubscriptionPopupFlow>
    {
        public abstract void OnEnter(PartnerSubscriptionPopupFlow manager);
        public virtual void OnExit(PartnerSubscriptionPopupFlow manager) { }

        public virtual void OnPhoneSubmit(PartnerSubscriptionPopupFlow manager, string phoneNumber) { }
        public virtual void OnPinCodeSubmit(PartnerSubscriptionPopupFlow manager, string pinCode) { }

        // The flow hands every submit here; each state handles only the phone or the pin code.
        public void OnSubmit(PartnerSubscriptionPopupFlow manager, string input) { OnPhoneSubmit(manager, input); OnPinCodeSubmit(manager, input); }
    }
}
