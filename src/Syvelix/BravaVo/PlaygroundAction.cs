/*
 * Opens the playground, or a specific minigame named by the second parameter. Execute does not
 * consult CanExecute. With a minigame name it defers to HandleEnterMinigames; otherwise it indexes
 * the playground, sets UrlSchemeManager's UrlSchemeFlow flag and loads the Playground scene. Every
 * scene load in this class is preceded by setting UrlSchemeFlow to true.
 */
using System.Collections;

namespace Syvelix.BravaVo
{
	public class PlaygroundAction : UrlSchemeAction
	{
		public PlaygroundAction(System.Uri uriAddress, bool launch) : base(uriAddress, launch)
		{
			_type = ActionType.Playground;
		}

		public override bool CanExecute()
		{
			return HasNoPendingWindow() && HasNoScenarioConflict();
		}

		public override IEnumerator Execute()
		{
			// Without a second parameter the playground is indexed before it is loaded; the
			// minigame path skips indexing.
			if (_parameters.Length > 1)
			{
				HandleEnterMinigames(_parameters[1]);
			} 
			else
			{
                AppIndexing();
                UrlSchemeManager.Instance.UrlSchemeFlow = true;
                SceneManager.Instance.LoadScene(SceneData.SceneCategory.Playground, true);
			}
			yield return null;
		}

        /// <summary>
        /// Names are compared with string.Equals, which is ordinal and case-sensitive, so "Memory"
        /// matches no branch and falls back to the playground. Games that rely on a bundle resource
        /// load only when BundlesManager exists and that resource reports ready; otherwise they
        /// also fall back. The fallback is recorded in needToLoadPlayground so that one block at
        /// the end performs it.
        /// </summary>
        private void HandleEnterMinigames(string minigame)
        {
            bool needToLoadPlayground = false;

            if (string.Equals(minigame, "memory"))
            {
                UrlSchemeManager.Instance.UrlSchemeFlow = true;
                SceneManager.Instance.LoadScene(SceneData.SceneCategory.MemoryGame, true);
            }
            else if (string.Equals(minigame, "lupi_and_animals"))
            {
                // Checking the instance for null first lets && stop before AnimalsResource is read
                // when there is no manager.
                if (BundlesManager.Instance != null && BundlesManager.Instance.AnimalsResource.IsReady())
                {
                    UrlSchemeManager.Instance.UrlSchemeFlow = true;
                    SceneManager.Instance.LoadScene(SceneData.SceneCategory.AnimalsGame, true);
                }
                else
                {
                    needToLoadPlayground = true;
                }
            }
            else if (string.Equals(minigame, "shadows"))
            {
                UrlSchemeManager.Instance.UrlSchemeFlow = true;
                SceneManager.Instance.LoadScene(SceneData.SceneCategory.ShadowsGame, true);
            }
            else if (string.Equals(minigame, "papertoy"))
            {
            }
            else if (string.Equals(minigame, "puzzle"))
            {
                if (BundlesManager.Instance != null && BundlesManager.Instance.PuzzlesResource.IsReady())
                {
                    UrlSchemeManager.Instance.UrlSchemeFlow = true;
                    SceneManager.Instance.LoadScene(SceneData.SceneCategory.PuzzlesGame, true);
                }
                else
                {
                    needToLoadPlayground = true;
                }
            }
            else if (string.Equals(minigame, "learn_to_draw"))
            {
                UrlSchemeManager.Instance.UrlSchemeFlow = true;
                SceneManager.Instance.LoadScene(SceneData.SceneCategory.LearnToDrawGame, true);
            }
            else if (string.Equals(minigame, "connect_dots"))
            {
                UrlSchemeManager.Instance.UrlSchemeFlow = true;
                SceneManager.Instance.LoadScene(SceneData.SceneCategory.ConnectDotsGame, true);
            }
            else if (string.Equals(minigame, "piano"))
            {
                UrlSchemeManager.Instance.UrlSchemeFlow = true;
                SceneManager.Instance.LoadScene(SceneData.SceneCategory.MagicPianoGame, true);
            }
            else if (string.Equals(minigame, "coloring_book"))
            {
                if (BundlesManager.Instance != null && BundlesManager.Instance.ColoringBookResource.IsReady())
                {
                    UrlSchemeManager.Instance.UrlSchemeFlow = true;
                    SceneManager.Instance.LoadScene(SceneData.SceneCategory.ColoringBookGame, true);
                }
                else
                {
                    needToLoadPlayground = true;
                }
            }
            else
            {
                needToLoadPlayground = true;
            }

            // Reached by unrecognised names and by bundle-backed games whose resource is not
            // ready.
            if (needToLoadPlayground)
            {
                UrlSchemeManager.Instance.UrlSchemeFlow = true;
                SceneManager.Instance.LoadScene(SceneData.SceneCategory.Playground, true);
            }
        }

        protected override void AppIndexing()
        {
			// Registers the playground with the indexer using a localized icon URL, a fixed title
			// and the URI as formatted by the base class.
			string iconUrl = LocationProvider.Instance.GetString("PlayKidsPlaygroundIcon");
			GoogleIndexerManager.Instance.IndexStaticContent(iconUrl, "PlayKids Playground", UriFormatedByScheme());
        }

	}
}
