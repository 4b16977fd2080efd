/*
 * Popup action, with its own template, that pairs subscription buttons with a phone-number restore
 * flow configured from the context. The constructor reads the flow template and the restore flag,
 * then the texts, buttons and restore data, and the UI reads the results through the getters. The
 * phone rules (country code, DDD length, number length, nine-digit DDDs) and the items come only
 * from context["restore"].
 */
using System.Collections.Generic;

namespace Syvelix.BravaVo
{
    public class ShowOrangeGoogleAndPartnerPopupAction : ShowSubscriptionPopupAction
    {
        public int _countryCode;
        public int _dddLength;
        public int _phoneNumberLength;
        public SubscriptionItem[] _items;
        public bool _isRestore;
        
        public ShowOrangeGoogleAndPartnerPopupAction(Dictionary<string, object> context)
            : base(context)
        {
            _template = SubscriptionPopupTemplate.OrangeGoogleAndPartner;
            FlowTemplate = SubscriptionAction.GetFlowTemplate(context);

            // A context without is_restore defaults to restore mode (true). When the key exists,
            // its value is read through GetBool with false as the fallback.
            if(context.ContainsKey("is_restore"))
            {
            _isRestore = DictionaryUtils.GetBool(context, "is_restore", false);
            }
            else
            {
                _isRestore = true;
            }
            // SetRestoreItems runs last and overwrites the option text from SetTexts with the
            // restore title whenever context["restore"] exists.
            SetTexts(context);
            SetButtons(context);
            SetRestoreItems(context);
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
        /// Null unless the restore data has a ddd_nine_digits entry.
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
        public SubscriptionAction.SubscriptionPopupFlowTemplate FlowTemplate { get; private set; }

        private void SetTexts(Dictionary<string, object> context)
        {
            _title = DictionaryUtils.GetString(context, PopupTitleKey);
            _subtitle = DictionaryUtils.GetString(context, PopupSubtitleKey);
            _restoreButtonText = DictionaryUtils.GetString(context, OptionTextKey);
        }

        /// <summary>
        /// Without a "restore" entry, every phone field stays zero, and Items and DddNineDigits
        /// stay null.
        /// </summary>
        private void SetRestoreItems(Dictionary<string, object> context)
        {
            if (context.ContainsKey("restore"))
            {
                Dictionary<string, object> items = context["restore"] as Dictionary<string, object>;

                _countryCode = (int)DictionaryUtils.GetLong(items, "country_code");
                _dddLength = (int)DictionaryUtils.GetLong(items, "ddd_length");
                _phoneNumberLength = (int)DictionaryUtils.GetLong(items, "phone_number_length");
                _restoreButtonText = DictionaryUtils.GetString(items, "title");

                if (items.ContainsKey("ddd_nine_digits"))
                {
                    string dddNineDigits = DictionaryUtils.GetString(items, "ddd_nine_digits");
                    // Split on commas with no trimming: "11,21" gives the two entries "11" and
                    // "21".
                    DddNineDigits = new List<string>(dddNineDigits.Split(','));
                }

                if (items.ContainsKey("items"))
                {
                    Dictionary<string, object> itemsDictionary = items["items"] as Dictionary<string, object>;
                    // The array length equals the entry count, and positions follow the Values
                    // enumeration order, not the keys.
                    _items = new SubscriptionItem[itemsDictionary.Count];

                    int index = 0;
                    foreach (object item in itemsDictionary.Values)
                    {
                        _items[index++] = SubscriptionItem.FromDictionary(item as Dictionary<string, object>);
                    }
                }
            }
        }
    }
}
