/*
 * Subscription popup action with its own template that keeps a credit-card button subtitle and
 * hands button handling to a ShowSubscriptionPopupActionHelper. The same context configures both
 * the base buttons and the helper's buttons. The public methods forward to the helper, so the
 * button presses, button count, carrier action and single carrier all reflect the helper's state.
 * IsValid always returns true.
 */
using System.Collections.Generic;

namespace Syvelix.BravaVo
{
    public class ShowPlatformSubscriptionPopupAction : ShowSubscriptionPopupAction
    {
        protected ShowSubscriptionPopupActionHelper _helper;
        private string _buttonCreditCardSubtitle;

        public ShowPlatformSubscriptionPopupAction(Dictionary<string, object> context)
            : base(context)
        {
            _template = SubscriptionPopupTemplate.PlarformSubscription;

            _buttonCreditCardSubtitle = DictionaryUtils.GetString(context, ButtonCreditCardSubtitleKey);

            _helper = new ShowSubscriptionPopupActionHelper();

            SetButtons(context);
            _helper.SetButtons(context);
        }

        public string ButtonCreditCardSubtitle
        {
            get
            {
                return _buttonCreditCardSubtitle;
            }
        }

        public bool ExecuteCarrierAction()
        {
            return _helper.ExecuteCarrierAction();
        }

        public void ButtonPressed(string stringIndex)
        {
            _helper.ButtonPressed(stringIndex);
        }

        public int GetNumberOfButtons()
        {
            return _helper.GetNumberOfButtons();
        }

        public ShowSubscriptionPopupActionHelper.Carrier GetSingleCarrier()
        {
            return _helper.SingleCarrier;
        }

        public override bool IsValid()
        {
            return true;
        }
    }
}
