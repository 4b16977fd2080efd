/*
 * Builds the up to four buttons of a subscription popup from a context dictionary and maps each to
 * a scenario action. SetButtons fills slots 0 to 3 through SetButton. SetButton reads per-slot
 * keys, counts slots that have a SKU, and picks an action from SKU substrings and from whether a
 * carrier key is present. A carrier SKU also becomes the carrier action and, when its hub lists
 * one item, sets the single carrier. ButtonPressed later runs a slot's action by its string index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Syvelix.BravaVo
{
    public class ShowSubscriptionPopupActionHelper
    {
        public enum Carrier {
            None,
            Claro,
            Cybeno,
            Symetix
        }

        /// <summary>
        /// SKU markers, matched by substring against each button's SKU in SetButton.
        /// </summary>
        private const string SKUCarrierSBSValue = "com.syvelix.playkids.sbs.*";
        private const string SKUReferralValue = "com.syvelix.playkids.referral";
        private const string SKURestoreValue = "com.syvelix.playkids.restore";
        private const string SKUAccountValue = "com.syvelix.playkids.account";
        private const string SKUTermsAndConditionsValue = "com.syvelix.playkids.termsandconditions";

        private const string Button4TextAKey = "popup_button_4_text_a";
        private const string Button4TextBKey = "popup_button_4_text_b";
        private const string Button4CrossedPriceKey = "popup_crossed_price_4";

        private const string Button4SkuKey = "popup_button_4_sku";
        private const string Button4SkuFallbackKey =  "popup_button_4_sku_fallback";
        private const string Button4NonRenewingDaysKey = "popup_button_4_nonrenewing_days";
        private const string Button4PeriodKey = "popup_button_4_period";

        private const int MaxNumberOfButtons = 4;
        public ShowCarrierHubAction _showCarrierHubAction;
        private int _numberOfButtons;
        private Carrier _singleCarrier;
        private ScenarioAction _carrierAction;
        /// <summary>
        /// Both arrays are indexed by slot 0 to 3 and filled by SetButton.
        /// </summary>
        private ScenarioAction[ ] _buttonAction = new ScenarioAction[MaxNumberOfButtons] ;
        private ShowSubscriptionPopupAction.Button[ ] _button = new ShowSubscriptionPopupAction.Button[MaxNumberOfButtons];

        public Carrier SingleCarrier
        {
            get { return _singleCarrier; }
        }

        /// <summary>
        /// False when no carrier SKU was seen or when the carrier action itself reports failure.
        /// </summary>
        public bool ExecuteCarrierAction()
        {
            return _carrierAction != null && _carrierAction.Execute();
        }

        /// <summary>
        /// Ignores text that is not an integer, out-of-range indexes and empty slots; for example,
        /// "2" runs the third button's action and "7" does nothing.
        /// </summary>
        public void ButtonPressed (string stringIndex) {
            int index = -1;
            if (Int32.TryParse(stringIndex, out index)) {
                if (index >= 0 && index < MaxNumberOfButtons && _buttonAction[index] != null) {
                    _buttonAction[index].Execute();

                }
            }
        }

        /// <summary>
        /// The key arrays are parallel: the index picks the same slot in each, so slot 3 uses the
        /// popup_button_4 keys.
        /// </summary>
        private void SetButton(Dictionary<string, object> context, int index ) {
            string[] buttonSku = { "popup_button_1_sku", "popup_button_2_sku", "popup_button_3_sku", Button4SkuKey };
            string[] buttonSkuFallback = { "popup_button_1_sku_fallback", "popup_button_2_sku_fallback", "popup_button_3_sku_fallback", Button4SkuFallbackKey };
            string[] buttonTextA = { "popup_button_1_text_a", "popup_button_2_text_a", "popup_button_3_text_a", Button4TextAKey  };
            string[] buttonTextB = { "popup_button_1_text_b", "popup_button_2_text_b", "popup_button_3_text_b", Button4TextBKey };
            string[] buttonCrossedPrice = { "popup_crossed_price_1", "popup_crossed_price_2", "popup_crossed_price_3", Button4CrossedPriceKey };
            string[] buttonPeriod = { "popup_button_1_period", "popup_button_2_period", "popup_button_3_period", Button4PeriodKey };


            string textA = context.GetString(buttonTextA[index]);
            string textB = context.GetString(buttonTextB[index]);
            string crossedPrice = context.GetString(buttonCrossedPrice[index]);
            string productSku = context.GetString(buttonSku[index]);
            string productSkuFallback = context.GetString(buttonSkuFallback[index]);
            string period = context.GetString(buttonPeriod[index]);

            // Only slots with a non-empty SKU count toward GetNumberOfButtons, but every slot
            // still gets a Button and an action.
            if (!string.IsNullOrEmpty(productSku))
                this._numberOfButtons++;

            _button[index] = new ShowSubscriptionPopupAction.Button(textA, textB, crossedPrice, productSku);

            // With a carrier key, carrier SKUs build a MultiCarrierSubscriptionAction from the
            // full context, and restore and terms SKUs get their own actions. Without one, carrier
            // SKUs open the carrier hub, and referral and account SKUs get their own actions. Any
            // other SKU becomes a plain subscription.
            if (context.ContainsKey("carrier")) {
                if (productSku.Contains(SKURestoreValue)) {
                    _buttonAction[index] = new RestoreAction();
                } else if (productSku.Contains(SKUCarrierSBSValue)) {
                    MultiCarrierSubscriptionAction action = new MultiCarrierSubscriptionAction(context);
                    _buttonAction[index] = action;
                    _carrierAction = _buttonAction[index];

                    // If several slots carry carrier SKUs, the last one processed sets the carrier
                    // action and the single carrier.
                    _singleCarrier = FindSingleCarrier(action.ShowCarrierHubAction);
                } else if (productSku.Contains(SKUTermsAndConditionsValue)) {
                    _buttonAction[index] = new ShowTermsAndConditionsAction();
                } else {
                    // A fresh dictionary holding only this slot's product fields and the blue flow
                    // template, so the subscription sees none of the popup's other keys.
                    Dictionary<string, object> contextCopy = new Dictionary<string, object>();
                    contextCopy["product_sku"] = productSku;
                    contextCopy["product_sku_fallback"] = productSkuFallback;
                    contextCopy["product_title"] = textA;
                    contextCopy["product_price"] = textB;
                    contextCopy["product_period"] = period;
                    contextCopy["flow_template"] = "blue";

                    _buttonAction[index] = new SubscriptionAction(contextCopy);
                }
            } else if (productSku.Contains(SKUCarrierSBSValue)) {
                ShowCarrierHubAction action = new ShowCarrierHubAction(context);
                _buttonAction[index] = action;
                _carrierAction = _buttonAction[index];
                _singleCarrier = FindSingleCarrier(action);
            } else if (productSku.Contains(SKUReferralValue)) {
                _buttonAction[index] = new ReferralAction();
            } else if (productSku.Contains(SKUAccountValue)) {
                _buttonAction[index] = new ShowAccountAction();
            }else {
                Dictionary<string, object> contextCopy = new Dictionary<string, object>();
                contextCopy["product_sku"] = productSku;
                contextCopy["product_sku_fallback"] = productSkuFallback;
                contextCopy["product_title"] = textA;
                contextCopy["product_price"] = textB;
                contextCopy["product_period"] = period;
                contextCopy["flow_template"] = "blue";

                _buttonAction[index] = new SubscriptionAction(contextCopy);
            }
        }

        /// <summary>
        /// Returns a carrier only when the hub has exactly one item, picking the first enum name,
        /// in enum order, that the item's name contains, ignoring case.
        /// </summary>
        private Carrier FindSingleCarrier(Syvelix.BravaVo.ShowCarrierHubAction action)
        {
            if (action.Items.Length == 1)
            {
                var actionItem = action.Items[0];

                var items = Enum.GetValues(typeof(Carrier));
                foreach (var item in items)
                {
                    var carrier = (Carrier)item;
                    if (actionItem.Name.ToLower().Contains(carrier.ToString().ToLower()))
                        return carrier;
                }
            }

            return Carrier.None;
        }

        public int GetNumberOfButtons()
        {
            return _numberOfButtons;
        }

        /// <summary>
        /// Until this runs, ButtonPressed finds no actions and GetNumberOfButtons returns 0.
        /// </summary>
        public void SetButtons(Dictionary<string, object> context) {
            for (int i = 0; i < MaxNumberOfButtons; i++) {
                SetButton(context, i);
            }
        }
    }
}
