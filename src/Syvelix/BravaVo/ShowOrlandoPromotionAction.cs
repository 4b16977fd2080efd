/*
 * Promotion popup whose Execute branches on subscription and login state. Non-subscribers get the
 * base popup and an analytics event on every call. Subscribers see either an account popup or a
 * hotsite popup, and only when ShouldShowPopup allows it. PlayerPrefs keeps the show count, last
 * open date and clicked flag between runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Syvelix.BravaVo
{
    public class ShowOrlandoPromotionAction: ShowOrlandoPromotionSubscriptionPopupAction
    {
        private int _numberOfShowns;
        /// <summary>
        /// Minimum gap, in days, between two popups for a subscriber.
        /// </summary>
        private int _daysLastShown = 7;

        public ShowOrlandoPromotionAction(Dictionary<string, object> context) : base(context)
        {
            _type = ActionType.ShowOrlandoPromotion;
        }

        public override bool Execute()
        {
            bool didExecuteAction = false;

            if (!SubscriptionManager.Instance.Subscribed)
            {
                didExecuteAction = true;

                // didExecuteAction is already true, so the method reports true whatever the base
                // Execute returns.
                base.Execute();
                OrlandoPromotionAnalytics.PopupOpenNonSubscriberEvent noSubscriberEvent = new OrlandoPromotionAnalytics.PopupOpenNonSubscriberEvent();
                noSubscriberEvent.Log();
            }
            else if (this.ShouldShowPopup())
            {
                if (!LoginManager.Instance.IsUserLogged())
                {
                    didExecuteAction = true;

                    WindowsManager.Instance.ShowOrlandoAccountPromotionPopup();
                    // ShouldShowPopup loaded _numberOfShowns just before this, so the stored value
                    // is the current count plus one.
                    PlayerPrefs.SetInt("OrlandoPromotionNumberOfShown", _numberOfShowns + 1);
                    PlayerPrefs.Save();

                    OrlandoPromotionAnalytics.PopupOpenSubscriberWithoutAccountEvent noAccountEvent = new OrlandoPromotionAnalytics.PopupOpenSubscriberWithoutAccountEvent();
                    noAccountEvent.Log();
                }
                else
                {
                    didExecuteAction = true;
                    WindowsManager.Instance.ShowOrlandoHotsitePromotionPopup(true);
                    OrlandoPromotionAnalytics.PopupOpenGoToHotsiteEvent goToHotsiteEvent = new OrlandoPromotionAnalytics.PopupOpenGoToHotsiteEvent();
                    PlayerPrefs.SetInt("OrlandoPromotionNumberOfShown", _numberOfShowns + 1);
                    PlayerPrefs.Save();

                    goToHotsiteEvent.Log();
                }
            }

            return didExecuteAction;
        }

        /// <summary>
        /// Not a pure check: whenever it returns true, it also saves the current time as the last
        /// open date.
        /// </summary>
        private bool ShouldShowPopup()
        {
            bool alreadyClicked = Convert.ToBoolean(PlayerPrefs.GetString("AlreadyClickedOrlandoPromotion", "false"));
            if (alreadyClicked == true)
            {
                return false;
            }

            _numberOfShowns = PlayerPrefs.GetInt("OrlandoPromotionNumberOfShown", 0);

            DateTime lessDate = new DateTime();
            lessDate = DateTime.MinValue;
            // With no saved date, the default string parses back to DateTime.MinValue, so the
            // first check always passes the date test.
            DateTime lastShown = System.DateTime.Parse(PlayerPrefs.GetString("OrlandoPromotionOpenDate", lessDate.ToString()));

            // The <= 5 test allows six shows, because counts 0 through 5 pass and the show that
            // stores 6 is the last. For example, a popup last shown on day 0 can next show after
            // day 7.
            if (DateTime.Now > lastShown.AddDays(_daysLastShown) && _numberOfShowns <= 5)
            {
                PlayerPrefs.SetString("OrlandoPromotionOpenDate", System.DateTime.Now.ToString());
                PlayerPrefs.Save();
                return true;
            }

            return false;
        }

    }
}
