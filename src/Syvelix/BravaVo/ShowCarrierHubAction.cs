/*
 * Carrier-hub popup action that reads its texts, buttons, phone-number rules and subscription
 * items from a context dictionary during construction. Carrier data comes from the sub-dictionary
 * under CarrierDescriptionKey, or failing that from the one under "carrier", which supplies only
 * the country code and the items. After construction the instance is only read through its
 * getters, for example by MultiCarrierSubscriptionAction.
 */
using System.Collections.Generic;

namespace Syvelix.BravaVo
{
    public class ShowCarrierHubAction: ShowSubscriptionPopupAction
    {
        /// <summary>
        /// Public and mutable, but SetItems reads it only during the constructor, so a later change
        /// has no effect on this instance.
        /// </summary>
        public string CarrierDescriptionKey = "restore";
        public int _countryCode;
        public int _dddLength;
        public int _phoneNumberLength;
        public SubscriptionItem[] _items;
        public bool _isRestore;
        /// <summary>
        /// Held in milliseconds, while the context value is in seconds.
        /// </summary>
        private int _pendingSubscriptionWaitTimeMs;

        public ShowCarrierHubAction(Dictionary<string, object> context)
            : base(context)
        {
            _template = SubscriptionPopupTemplate.CarrierHub;
            FlowTemplate = SubscriptionAction.GetFlowTemplate(context);
            _isRestore = false;
            // The long is cast to int before the multiply, so the arithmetic is done on int: a
            // context value of 30 gives 30000.
            _pendingSubscriptionWaitTimeMs = (int)DictionaryUtils.GetLong(context, "pending_subscription_wait_time") * 1000;

            // Order matters here. SetItems runs after SetTexts and overwrites _restoreButtonText
            // with the carrier title whenever the keyed sub-dictionary exists.
            SetTexts(context);
            SetButtons(context);
            SetItems(context);
        }

        public int CountryCode
        {
            get
            {
                return _countryCode;
            }
        }

        public int DddLength
        {
            get
            {
                return _dddLength;
            }
        }

        public int PhoneNumberLength
        {
            get
            {
                return _phoneNumberLength;
            }
        }

        public SubscriptionItem[] Items
        {
            get
            {
                return _items;
            }
        }

        /// <summary>
        /// Stays null unless the keyed carrier data has a ddd_nine_digits entry.
        /// </summary>
        public List<string> DddNineDigits
        {
            get;
            private set;
        }

        public bool IsRestore
        {
            get
            {
                return _isRestore;
            }
        }

        public int PendingSubscriptionWaitTimeMs { get { return _pendingSubscriptionWaitTimeMs; } }
        public SubscriptionAction.SubscriptionPopupFlowTemplate FlowTemplate { get; private set; }

        private void SetTexts(Dictionary<string, object> context)
        {
            _title = DictionaryUtils.GetString(context, PopupTitleKey);
            _subtitle = DictionaryUtils.GetString(context, PopupSubtitleKey);
            _restoreButtonText = DictionaryUtils.GetString(context, OptionTextKey);
        }

        private void SetItems(Dictionary<string, object> context)
        {
            // The keyed branch also fills the DDD length, phone length, nine-digit DDD list and
            // button text. The "carrier" branch leaves both lengths at zero, DddNineDigits null
            // and the button text as SetTexts set it.
            if (context.ContainsKey(CarrierDescriptionKey))
            {
                Dictionary<string, object> carrier = context[CarrierDescriptionKey] as Dictionary<string, object>;

                _countryCode = (int)DictionaryUtils.GetLong(carrier, "country_code");
                _dddLength = (int)DictionaryUtils.GetLong(carrier, "ddd_length");
                _phoneNumberLength = (int)DictionaryUtils.GetLong(carrier, "phone_number_length");
                _restoreButtonText = DictionaryUtils.GetString(carrier, "title");

                if(carrier.ContainsKey("ddd_nine_digits"))
                {
                    string dddNineDigits = DictionaryUtils.GetString(carrier, "ddd_nine_digits");
                    // Split on commas with no trimming: "11,21" becomes "11" and "21", while "11,
                    // 21" keeps a leading space on the second entry.
                    DddNineDigits = new List<string>(dddNineDigits.Split(','));
                }

                if (carrier.ContainsKey("items"))
                {
                    Dictionary<string, object> items = carrier["items"] as Dictionary<string, object>;
                    // Sized from the entry count and filled in the order Values enumerates. The
                    // item keys are ignored, and only the enumeration order decides array
                    // positions.
                    _items = new SubscriptionItem[items.Count];

                    int index = 0;
                    foreach (object item in items.Values)
                    {
                        _items[index++] = SubscriptionItem.FromDictionary(item as Dictionary<string, object>);
                    }
                }
            }
            else if (context.ContainsKey("carrier"))
            {
                Dictionary<string, object> carrier = context["carrier"] as Dictionary<string, object>;
                _countryCode = (int)DictionaryUtils.GetLong(carrier, "country_code");

                if (carrier.ContainsKey("items"))
                {
                    Dictionary<string, object> items = carrier["items"] as Dictionary<string, object>;
                    _items = new SubscriptionItem[items.Count];

                    int index = 0;
                    foreach (object item in items.Values)
                    {
                        _items[index++] = SubscriptionItem.FromDictionary(item as Dictionary<string, object>);
                    }
                }
            }
        }
    }
}
