/*
 * Deep-link action that opens the video wagon scene for one character list. The constructor
 * resolves the character from the second URI parameter, and CanExecute requires that lookup to
 * have produced a list with videos. Execute then flags the URL-scheme flow, indexes the character
 * name and loads the scene with it.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Syvelix.BravaVo
{
	public class CharacterAction : UrlSchemeAction
	{
		private string _name;

		private VideoGroupData.ListData _character;

		public CharacterAction(Uri uriAddress, bool launch)
			: base(uriAddress, launch)
		{
			_type = UrlSchemeAction.ActionType.Playground;

			// When the URI has more than two segments, _uri is replaced by its parent path, which
			// drops the last segment.
			if (_uri.Segments.Length > 2) {
				_uri = ParentUriPath();
			}

			// A failed lookup only logs a warning and leaves _character null, so CanExecute
			// returns false.
			try {
				string characterId = _parameters[1].Trim(new char[] { '/' });
				_character = MainContentController.Instance.FindCharacterList(characterId);
			} catch (Exception ex) {
				Debug.LogWarning("[CharacterAction] " + ex.ToString());
			}
		}

		private Uri ParentUriPath()
		{
			string url = _uri.ToString();
			int index = url.Trim(new char[] { '/' }).LastIndexOf('/');
			string path = url.Substring(0, index);

			return new Uri(path);
		}

		private bool HasValidParameters()
		{
			return _parameters != null && _parameters.Length > 1 && _character != null && _character.VideoList != null;
		}

		public override bool CanExecute()
		{
			return HasValidParameters() && HasNoPendingWindow() && HasNoScenarioConflict();
		}

		public override IEnumerator Execute()
		{
			if (CanExecute()) {
				try {
					UrlSchemeManager.Instance.UrlSchemeFlow = true;

					_name = _character.VideoList.Name;
					AppIndexing();

					WagonVideosManager.CurrentCharacter = _character;
					WagonVideosManager.VideoList = null;
					SceneManager.Instance.LoadScene(SceneData.SceneCategory.VideoWagon, true, _name);
				} catch (Exception ex) {
					Debug.LogWarning("[CharacterAction] " + ex.Message);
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
