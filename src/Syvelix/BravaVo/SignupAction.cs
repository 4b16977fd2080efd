/*
 * Runs the sign-up URL scheme action. When no window is pending and no scenario conflicts, it
 * waits for the world scene and then shows the Blue create-account popup.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Syvelix.BravaVo {
	public class SignupAction : UrlSchemeAction {
		public SignupAction(Uri uriAddress, bool launch) : base(uriAddress, launch) {
			_type = ActionType.Playground;
		}
		
		public override bool CanExecute() {
			return HasNoPendingWindow() && HasNoScenarioConflict();
		}

		public override IEnumerator Execute() {
			if(CanExecute()) {
				yield return UrlSchemeManager.Instance.StartCoroutine(WaitIfIsNotWorldScene());
				WindowsManager.Instance.ShowCreateAccountBluePopup(null, null);
			}
		}

		/// <summary>
		/// Left empty, so this action does no app indexing.
		/// </summary>
		protected override void AppIndexing(){
			
		}
	}
}
