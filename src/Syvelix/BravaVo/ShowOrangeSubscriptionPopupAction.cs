/*
 * Subscription popup action that selects its own SubscriptionPopupTemplate value. It reads the
 * title, subtitle and option text from the context, then the shared buttons through SetButtons,
 * all once in the constructor.
 */
using System.Collections.Generic;

namespace Syvelix.BravaVo
{
    public class ShowOrangeSubscriptionPopupAction: ShowSubscriptionPopupAction
    {
        public ShowOrangeSubscriptionPopupAction(Dictionary<string, object> context)
            : base(context)
        {
            _template = SubscriptionPopupTemplate.Orange;
            SetTexts(context);
            SetButtons(context);
        }

        private void SetTexts(Dictionary<string, object> context)
        {
            _title = DictionaryUtils.GetString(context, PopupTitleKey);
            _subtitle = DictionaryUtils.GetString(context, PopupSubtitleKey);
            _restoreButtonText = DictionaryUtils.GetString(context, OptionTextKey);
        }
    }
}
