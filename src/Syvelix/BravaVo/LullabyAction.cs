/*
 * Deep-link action that loads the lullaby scene with an empty name argument, after indexing it
 * under the localized lullaby icon label.
 */
using System;
using System.Collections;

namespace Syvelix.BravaVo
{
	public class LullabyAction : UrlSchemeAction
	{
		public LullabyAction(Uri uriAddress, bool launch)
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
				AppIndexing();

				UrlSchemeManager.Instance.UrlSchemeFlow = true;

				SceneManager.Instance.LoadScene(SceneData.SceneCategory.Lullaby, true, string.Empty);
			}

			yield return null;
		}

		protected override void AppIndexing()
		{
			// The index title comes from a localization key, so it follows the current language
			// instead of the fixed "PlayKids | " prefix used by the other actions.
			string lullabyLabel = LocationProvider.Instance.GetString("PlayKidsLullabyIcon");
			GoogleIndexerManager.Instance.IndexStaticContent(lullabyLabel, "PlayKids Lullaby", UriFormatedByScheme());
		}
	}
}
