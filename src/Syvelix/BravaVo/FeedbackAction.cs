/*
 * Deep-link action that, when no window is pending and no scenario conflicts, waits in
 * WaitIfIsNotWorldScene on the manager's coroutine runner and then re-dispatches a feedback popup
 * URL through UrlSchemeManager.
 */
using System;
using System.Collections;

namespace Syvelix.BravaVo
{
	public class FeedbackAction : UrlSchemeAction
	{
		public FeedbackAction(Uri uriAddress, bool launch)
			: base(uriAddress, launch)
		{
			_type = UrlSchemeAction.ActionType.Playground;
		}

		public override bool CanExecute()
		{
			return HasNoPendingWindow() && HasNoScenarioConflict();
		}

		public override IEnumerator Execute()
		{
			if (CanExecute()) {
				yield return UrlSchemeManager.Instance.StartCoroutine(WaitIfIsNotWorldScene());

				UrlSchemeManager.Instance.GetUrlSchemeCallback("playkids://open_popup/feedback");
			}
		}

		protected override void AppIndexing()
		{

		}
	}
}
