/*
 * Deep-link action that signs the user out through LoginManager once no window is pending and no
 * scenario conflicts, after first waiting in WaitIfIsNotWorldScene.
 */
using System;
using System.Collections;

namespace Syvelix.BravaVo
{
	public class LogoutAction : UrlSchemeAction
	{
		public LogoutAction(Uri uriAddress, bool launch)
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

				LoginManager.Instance.SignOut();
			}
		}

		protected override void AppIndexing()
		{

		}
	}
}
