/*
 * Base type for scenario actions, plus the factory that turns an action-type string and its
 * context dictionary into a concrete action. Callers get an action from BuildAction, may check
 * IsValid, then call Execute, and each subclass decides what those return.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Syvelix.BravaVo
{
    public abstract class ScenarioAction
    {
        /// <summary>
        /// Wire strings matched by the switch in BuildAction. A string with no case falls to the
        /// default branch.
        /// </summary>
        private const string StartTrialType = "start_trial";
        private const string NativeSubscriptionType = "native_subscription";
        private const string CarrierSubscriptionType = "carrier_subscription";
        private const string ShowSubscriptionPopupType = "show_subscription_popup";
        private const string ShowMessagePopupType = "show_message_popup";

        private const string ShowFreeTimePopupType = "show_free_time_popup";
        private const string ShowOfferPopupType = "show_offer_popup";
        private const string EmptyType = "empty";
        private const string ShowOrlandoPromotionType = "show_orlando_promotion";

        public enum ActionType
        {
            StartTrial,
            ShowNativeSubscription,
            ShowSubscriptionPopup,
            ShowMessagePopup,
            ShowFreeTimePopup,
            ShowOrlandoPromotion
        }

        /// <summary>
        /// Assigned only by subclasses that choose to set it. One that never does reports
        /// StartTrial, the enum's zero value.
        /// </summary>
        protected ActionType _type;

        public abstract bool Execute();
public abstract bool IsValid();

protected ScenarioAction ()
{
}

/// <summary>
/// Returns null, after a Unity warning, for any string without a case, including a null action, so
/// callers must check the result. The subscription-popup case goes through a static builder instead
/// of a constructor.
/// </summary>
public static ScenarioAction BuildAction (string action, Dictionary<string, object> context)
{
ScenarioAction scenarioAction = null;

switch (action) {
case StartTrialType:
scenarioAction = new StartTrialAction(context);
break;
case NativeSubscriptionType:
scenarioAction = new SubscriptionAction(context, string.Empty, true);
break;
case CarrierSubscriptionType:
scenarioAction = new CarrierSubscriptionAction(context, string.Empty, false);
break;
case ShowSubscriptionPopupType:
scenarioAction = ShowSubscriptionPopupAction.BuildShowSubscriptionPopupAction(context);
break;
case ShowFreeTimePopupType:
scenarioAction = new ShowFreeTimePopupAction(context);
break;
case ShowOfferPopupType:
scenarioAction = new ShowOfferPopupAction(context);
break;
case ShowOrlandoPromotionType:
scenarioAction = new ShowOrlandoPromotionAction(context);
break;
case EmptyType:
scenarioAction = new EmptyAction();
break;
default:
UnityEngine.Debug.LogWarning ("Action: " + action + " not supported.");
break;
}

return scenarioAction;
}

public ActionType Type {
get {
return _type;
}
}
}
}
