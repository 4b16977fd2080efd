/*
 * Deep-link action that opens the video group wagon for the segment whose id is the second URI
 * parameter, indexing the segment name first. A missing segment is caught as ItemNotFoundException
 * and only logged, leaving the scene unchanged.
 */
using System;
using System.Collections;

namespace Syvelix.BravaVo
{
	public class GroupAction : UrlSchemeAction
	{
		private string _name;

		public GroupAction(Uri uriAddress, bool launch)
			: base(uriAddress, launch)
		{
			_type = UrlSchemeAction.ActionType.Playground;
		}

		private bool HasValidParameters()
		{
			return _parameters != null && _parameters.Length > 1;
		}

		public override bool CanExecute()
		{
			return HasValidParameters() && HasNoPendingWindow() && HasNoScenarioConflict();
		}

		public override IEnumerator Execute()
		{
			if (CanExecute()) {
				string characterId = _parameters[1];
				try {
					// If FindSegment throws, this assignment never happens and the earlier segment
					// stays current.
					WagonGroupManager.CurrentSegment = MainContentController.Instance.FindSegment(characterId);
					_name = WagonGroupManager.CurrentSegment.Name;
					AppIndexing();

					UrlSchemeManager.Instance.UrlSchemeFlow = true;
					SceneManager.Instance.LoadScene(SceneData.SceneCategory.VideoGroupWagon, true, _name);
				} catch (ItemNotFoundException ex) {
					UnityEngine.Debug.LogWarning(ex.Message);
				}
			}

			yield return null;
		}

		protected override void AppIndexing()
		{
			GoogleIndexerManager.Instance.IndexStaticContent("PlayKids | " + _name, "playkids", UriFormatedByScheme());
		}
	}
}
