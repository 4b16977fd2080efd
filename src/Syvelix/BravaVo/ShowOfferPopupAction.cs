/*
 * Runs a sponsored offer in steps. Execute shows the page at RemoteIndexUrl.
 * OnConfirmFirstPopupOffer puts a parental gate in front of the page at RemoteFormUrl. OnSuccess
 * grants one free day and stores a PlayerPrefs flag, keyed per sponsor, that stops Execute from
 * showing the offer again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Syvelix.BravaVo
{
    public class ShowOfferPopupAction : ScenarioAction
    {
        /// <summary>
        /// The sponsor name is appended, so sponsor "X" gives "WasAlreadySignedForX" and each
        /// sponsor is tracked separately.
        /// </summary>
        string _wasAlreadySignedKey = "WasAlreadySignedFor";

        public ShowOfferPopupAction(Dictionary<string, object> context)
            : base()
        {
            if(context.ContainsKey("offer_index_url"))
            {
                RemoteIndexUrl = DictionaryUtils.GetString(context, "offer_index_url");
            }
            if(context.ContainsKey("offer_form_url"))
            {
                RemoteFormUrl = DictionaryUtils.GetString(context, "offer_form_url");
            }

            if(context.ContainsKey("sponsor_name"))
            {
                _wasAlreadySignedKey += DictionaryUtils.GetString(context, "sponsor_name");
            }
        }

        public string RemoteIndexUrl { get; private set; }
        public string RemoteFormUrl { get; private set; }

        public override bool IsValid()
        {
            return true;
        }

        public override bool Execute()
        {
            bool didExecuteAction = false;

            // Skipped for subscribers. An unset key reads as 0 from PlayerPrefs, so the offer
            // keeps showing until OnSuccess stores 1. The method returns whether the popup was
            // shown.
            if (!SubscriptionManager.Instance.Subscribed && PlayerPrefs.GetInt(_wasAlreadySignedKey) != 1)
            {
                didExecuteAction = true;

                WebViewPlugin.ShowSponsoredOfferPopup(this, RemoteIndexUrl);
            }

            return didExecuteAction;
        }

        public void OnConfirmFirstPopupOffer()
        {
            WindowsManager.Instance.ShowParentalGateOrangePopup(OnParentalGateSuccess);
        }

        public void OnSuccess()
        {
            SubscriptionManager.Instance.AddFreeDays(1);

            PlayerPrefs.SetInt(_wasAlreadySignedKey, 1);
            PlayerPrefs.Save();
        }

        private void OnParentalGateSuccess()
        {
            WebViewPlugin.ShowSponsoredOfferPopup(this, RemoteFormUrl);
        }
    }
}
