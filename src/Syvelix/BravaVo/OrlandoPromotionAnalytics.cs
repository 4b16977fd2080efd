/*
 * Defines one fixed analytics event class per promotion step. Each class passes a name prefixed
 * with Tag and the shared destination mask to the AnalyticsEvent base. Only PurchaseTappedEvent
 * carries a parameter; the other classes pass null.
 */
using System.Collections.Generic;

namespace Syvelix.BravaVo
{
    public class OrlandoPromotionAnalytics
    {
        /// <summary>
        /// The trailing space separates the prefix from the event name, as in "[Orlando Promotion]
        /// Account Created".
        /// </summary>
        public const string Tag = "[Orlando Promotion] ";
        /// <summary>
        /// Both bits are set, which gives 1 | 2 = 3.
        /// </summary>
        public const int TypeMask = AnalyticsManager.TYPE_FLURRY | AnalyticsManager.TYPE_KIWI;

        public class AccountCreatedEvent : AnalyticsEvent
        {
            public AccountCreatedEvent() : base(Tag + "Account Created", null, TypeMask)
            {}
        }

        public class AccountOpenedEvent : AnalyticsEvent
        {
            public AccountOpenedEvent() : base(Tag + "Account Opened", null, TypeMask)
            {}
        }

        public class PurchaseTappedEvent : AnalyticsEvent
        {
            public enum PurchaseType
            {
                carrier,
                google
            }
            /// <summary>
            /// The enum member name becomes the "type" value, so PurchaseType.carrier is sent as
            /// "carrier".
            /// </summary>
            public PurchaseTappedEvent ( PurchaseType purchaseType ) : base (Tag + "Purchase Tapped", 
                new Dictionary<string, string>
            {
                {"type", purchaseType.ToString()}
            }, TypeMask)
            {}
        }

        public class PurchaseSuccessEvent : AnalyticsEvent
        {
            public PurchaseSuccessEvent() : base(Tag + "Purchase Success", null, TypeMask)
            {}
        }

        public class GoToHotsitePressedEvent : AnalyticsEvent
        {
            public GoToHotsitePressedEvent() : base(Tag + "Go To Hotsite Pressed", null, TypeMask)
            {}
        }

        public class PopupOpenGoToHotsiteEvent : AnalyticsEvent
        {
            public PopupOpenGoToHotsiteEvent() : base(Tag + "Popup Open - Go To Hotsite", null, TypeMask)
            {}
        }

        public class PopupOpenSubscriberWithoutAccountEvent : AnalyticsEvent
        {
            public PopupOpenSubscriberWithoutAccountEvent() : base(Tag + "Popup Open - Subscriber without Account", null, TypeMask)
            {}
        }

        public class PopupOpenNonSubscriberEvent : AnalyticsEvent
        {
            public PopupOpenNonSubscriberEvent() : base(Tag + "Popup Open - NonSubscriber", null, TypeMask)
            {}
        }

        public class UserClosedPopupEvent : AnalyticsEvent
        {
            public UserClosedPopupEvent() : base(Tag + "User Closed Popup", null, TypeMask)
            {}
        }
    }
}
