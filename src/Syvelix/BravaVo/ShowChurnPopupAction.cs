/*
 * Churn variant of the platform subscription popup action. Its constructor sets the Churn template
 * and creates a new helper, then passes the context's button settings to both itself and that
 * helper.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Syvelix.BravaVo
{
    public class ShowChurnPopupAction : ShowPlatformSubscriptionPopupAction
    {
        public ShowChurnPopupAction(Dictionary<string, object> context) : base(context)
        {
            _template = ShowSubscriptionPopupAction.SubscriptionPopupTemplate.Churn;

            _helper = new ShowSubscriptionPopupActionHelper();
            SetButtons(context);
            _helper.SetButtons(context);
        }
    }
}
