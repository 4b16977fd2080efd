/*
 * Variant of the character deep link that strips every slash from the parameters. Execute then
 * loads the video wagon with both the character list and its video id list, choosing a segment
 * first if none is set.
 */
using System;
using System.Collections;

namespace Syvelix.BravaVo
{
	public class CharacterChestAction : CharacterAction
	{
		private string _name;

		public CharacterChestAction(Uri uri, bool launch)
			: base(uri, launch)
		{
			// The base constructor has already resolved the character from the trimmed parameter;
			// Execute repeats its own lookup with these cleaned values.
			for (int i = 0; i < _parameters.Length; i++) {
				_parameters[i] = _parameters[i].Replace("/", string.Empty);
			}
		}

		public override IEnumerator Execute()
		{
			if (CanExecute()) {
				string listId = _parameters[1];
				try {
					var controller = MainContentController.Instance;
					VideoGroupData.ListData list = controller.FindCharacterList(listId);

					_name = list.VideoList.Name;
					AppIndexing();

					UrlSchemeManager.Instance.UrlSchemeFlow = true;

					WagonVideosManager.CurrentCharacter = list;
					WagonVideosManager.VideoList = controller.GetVideosStringList(list.VideoList);

					// An existing segment is kept. Otherwise the first segment for this list with
					// more than one playable is used, and if none matches, the scene is not
					// loaded.
					if (WagonGroupManager.CurrentSegment == null) {
						WagonGroupManager.CurrentSegment = MainContentController.Instance.FindSegmentsByListId(listId).Find(delegate(MainJsonData.SegmentData segment) {
							return segment.Playables.Count > 1;
						});
					}

					if (WagonGroupManager.CurrentSegment != null) {
						SceneManager.Instance.LoadScene(SceneData.SceneCategory.VideoWagon, true, _name);
					}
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
