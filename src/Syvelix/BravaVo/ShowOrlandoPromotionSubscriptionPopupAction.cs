/*
 * Builds the subscription popup action for the promotion template. The constructor fixes the
 * template and reads the button setup from the same context into both the base action and a
 * helper. Button presses are handed to that helper, and IsValid returns true unconditionally.
 */
using System.Collections.Generic;
using Controllers;
using Syvelix.Login;
using UnityEngine;

namespace Syvelix.BravaVo
{
    public class ShowOrlandoPromotionSubscriptionPopupAction : ShowSubscriptionPopupAction
    {
        protected ShowSubscriptionPopupActionHelper _helper;

        public ShowOrlandoPromotionSubscriptionPopupAction (Dictionary<string, object> context) : base (context)
        {
            this._template = SubscriptionPopupTemplate.OrlandoPromotion;
            this._helper = new ShowSubscriptionPopupActionHelper ();
            SetButtons (context);
            this._helper.SetButtons (context);
        }

        public void ButtonPressed (string stringIndex)
        {
            this._helper.ButtonPressed (stringIndex);
        }

        public override bool IsValid ()
        {
            return true;
        }
    }
}
