/*
 * Promotion popup with two buttons. The main button opens a site and starts account login; the
 * footer button opens a rules page. Whether a parental gate comes first depends on SetupPopup's
 * flag (true by default) and, for the main site, also on ScenarioManager. Init and Exit only yield
 * a single frame.
 */
using System;
using UnityEngine;
using System.Collections;

namespace Syvelix.BravaVo {
	public class OrlandoPromotionPopup : AbstractPopup {
		[SerializeField] private string _hotSiteUrl;
		[SerializeField] private string _rulesUrl;

		private Action _showNextScreen;
        private bool _canShowParentalGate = true;

        public void SetupPopup(bool canShowParentalGate)
        {
            _canShowParentalGate = canShowParentalGate;
        }

		/// <summary>
		/// Order: open the page or its gate, start the account flow for logged-out users, then
		/// close.
		/// </summary>
		public void OnMainButtonClicked() {
			ShowWebPage(_hotSiteUrl);
			ShowAccount();
            Close();
		}
		
		public void OnFooterButtonClicked() {
			Close();
            if (_canShowParentalGate) {
                WindowsManager.Instance.ShowParentalGateOrangePopup(() => Application.OpenURL(_rulesUrl));
            } else {
                Application.OpenURL(_rulesUrl);
            }
		}
		
		private void ShowWebPage(string url) {
			if (!String.IsNullOrEmpty(url)) {
                // The clicked flag is written and saved only after the gate is passed; the ungated
                // path never writes it. The analytics event is logged on the press, whether or not
                // the gate is later passed.
                if (ScenarioManager.Instance.NeedToShowOrlandoPromotionParentalGate() && _canShowParentalGate) {
                    WindowsManager.Instance.ShowParentalGateOrangePopup(() => {
                        PlayerPrefs.SetString("AlreadyClickedOrlandoPromotion", "true");
						PlayerPrefs.Save();
                        Application.OpenURL(url);
                    });
                } else {
                    Application.OpenURL(url);
                }

				OrlandoPromotionAnalytics.GoToHotsitePressedEvent @event = new OrlandoPromotionAnalytics.GoToHotsitePressedEvent ();
				@event.Log ();
			}
		}
		
		/// <summary>
		/// Only logged-out users are sent into the account flow, and only they produce the
		/// account-opened event.
		/// </summary>
		private void ShowAccount() {
			if (!LoginManager.Instance.IsUserLogged()) {
				LoginManager.Instance.StartAccountFlow(true);
				OrlandoPromotionAnalytics.AccountOpenedEvent @event = new OrlandoPromotionAnalytics.AccountOpenedEvent();
				@event.Log ();
			}
		}
		
		public override IEnumerator Init() {
			yield return null;
		}

		public override IEnumerator Exit() {
			yield return null;
		}
	}
}
