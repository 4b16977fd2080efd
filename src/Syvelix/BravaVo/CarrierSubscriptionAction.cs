/*
 * Subscription action for carrier billing. The constructor reads its settings from the context
 * dictionary: the comma-separated DddNineDigits list, the SKU, the opt-in and waiting texts and
 * the parental gate. It builds a carrier subscription controller from them and flags analytics as
 * a carrier flow. Execute then runs that controller directly or behind a parental gate popup. If
 * the factory returned no controller, the action is invalid and Execute returns false.
 */
using System;
using System.Collections.Generic;
using ScenarioAction = Syvelix.BravaVo.ScenarioAction;
using UnityEngine;

namespace Syvelix.BravaVo
{
    public class CarrierSubscriptionAction: SubscriptionAction
    {
        private const string DddNineDigitsKey = "ddd_nine_digits";
        private const string CarrierSkuKey = "product_carrier_sku";
        private const string OptinMessageKey = "optin_message";
        private const string OptinTitleKey = "optin_title";
        private const string WaitingTitleKey = "waiting_title";
        private const string WaitingMessageKey = "waiting_message";
        private const string ParentalGateKey = "parental_gate";

        private bool _hasOptin;
        private string _optinTitle;
        private string _optinMessage;

        private string _waitingTitle;
        private string _waitingMessage;
        private string _parentalGate;

        private string _carrierSku;
        private List<string> _dddNineDigits;

        public CarrierSubscriptionAction(Dictionary<string, object> context, string sku = "", bool nativeCall = false): base(context, sku, nativeCall)
        {
            // Starts empty so DddNineDigits is not null when the key is missing.
            _dddNineDigits = new List<string>();

            if (context.ContainsKey(DddNineDigitsKey))
            {
                string dddNineDigitsTemp = (string)context[DddNineDigitsKey];
                // Splits on commas only, without trimming; "11,21" gives ["11","21"], and an empty
                // value gives one empty entry.
                _dddNineDigits = new List<string>(dddNineDigitsTemp.Split(new char[]{','}));
            }

            _optinTitle = context.GetString(OptinTitleKey);
            _optinMessage = context.GetString(OptinMessageKey);
            _carrierSku = context.GetString(CarrierSkuKey);

            _waitingTitle = context.GetString(WaitingTitleKey);
            _waitingMessage = context.GetString(WaitingMessageKey);

            _parentalGate = context.GetString(ParentalGateKey);

            // Opt-in applies only when both a title and a message are non-empty.
            _hasOptin = (!string.IsNullOrEmpty(_optinMessage) && !string.IsNullOrEmpty(_optinTitle));

            // The template must be set before the controller is built, because it is passed into
            // the factory.
            _flowTemplate = GetFlowTemplate(context);
            _subscriptionController = SubscriptionFactory.CreateCarrierSubscriptionController(
                    _carrierSku,
                    _parentalGate,
                    _dddNineDigits,
                    _waitingTitle,
                    _waitingMessage,
                    _hasOptin,
                    _optinTitle,
                    _optinMessage,
                    _flowTemplate
                );

            // Marks the shared AnalyticsManager as being in a carrier flow, with this action's
            // opt-in state.
            AnalyticsManager.Instance.IsCarrierFlow = true;
            AnalyticsManager.Instance.HasOptin = _hasOptin;
        }

        public string CarrierSku
        {
            get { return this._carrierSku; }
        }

        public List<string> DddNineDigits
        {
            get { return this._dddNineDigits; }
        }

        public override bool Execute()
        {
            if (_subscriptionController != null)
            {
                // Calls from free play subscribe at once. From any other origin, the user must first
                // pass the parental gate.
                if (SubscriptionUtils.Origin == SubscriptionUtils.OriginType.FreePlay)
                {
                    OnSubscribe();
                }
                else
                {
                    WindowsManager.Instance.ShowParentalGateOrangePopup(OnSubscribe);
                }
                // Returns true once the flow has started, even if the user never passes the gate.
                return true;
            }

            return false;
        }

        private void OnSubscribe()
        {
            this._subscriptionController.Execute();
        }

        public override bool IsValid()
        {
            return this._subscriptionController != null;
        }

        public override bool IsCarrier()
        {
            return true;
        }
    }
}
