/*
 * Subscription popup action that selects its own SubscriptionPopupTemplate value. From the context
 * it reads only a title and the option text, then the shared buttons, and it reads no subtitle.
 */
using System.Collections.Generic;

namespace Syvelix.BravaVo
{
    public class ShowOrangeGooglePlaySubscriptionPopupAction: ShowSubscriptionPopupAction
    {
        public ShowOrangeGooglePlaySubscriptionPopupAction(Dictionary<string, object> context)
            : base(context)
        {
            _template = SubscriptionPopupTemplate.OrangeGooglePlay;
            SetTexts(context);
            SetButtons(context);
        }

        private void SetTexts(Dictionary<string, object> context)
        {
            _title = DictionaryUtils.GetString(context, PopupTitleKey);
            _restoreButtonText = DictionaryUtils.GetString(context, OptionTextKey);

        }
    }
}
