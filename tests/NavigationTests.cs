/*
 * Checks three ways the World hands over to another scene: a click command on a wagon, a character
 * deep link and an unknown deep link. Each is judged by the scene shown, the objects built, and
 * the exceptions or warnings logged after a log mark.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// Moving from the World to a scene: a tap on a wagon and deep links from the system.
[Collection("Game")]
public class NavigationTests
{
	readonly GameSession _session;

	public NavigationTests(GameSession session) { _session = session; session.EnsureWorld(); }

	[Fact]
	public void TapOnThePlaygroundWagonLoadsThePlayground()
	{
		// The mark taken before the click limits the exception check to the lines this test
		// produced.
		int mark = _session.LogMark;
		Assert.Equal("", _session.Game.RunCommand("click PlaygroundClassic(Clone)"));

		Assert.True(Engine.RunUntil(() => GameSession.SceneShown(SceneData.SceneCategory.Playground), 15f),
			"current scene: " + SceneManager.Instance.CurrentScene);
		Assert.Equal("PlaygroundClassic", SceneManager.Instance.CurrentSceneName);
		Assert.NotNull(Object.FindObjectOfType<SkinnablePlaygroundController>());
		_session.AssertNoExceptionSince(mark);
	}

	[Fact]
	public void CharacterLinkListsTheCharactersVideos()
	{
		// The expected box count comes from the same JSON file the content host serves.
		int videos = GameSession.ServedJson("lists", "lupi_list.json").GetProperty("videos").GetArrayLength();
		int mark = _session.LogMark;

		Assert.True(_session.Url("bravavo://character/lupi_list", () => GameSession.SceneShown(SceneData.SceneCategory.VideoWagon)),
			"current scene: " + SceneManager.Instance.CurrentScene);
		Assert.Equal("lupi_list", WagonVideosManager.CurrentCharacter.Id);
		// The boxes the wagon built, each wired to play its video.
		var boxes = Object.FindObjectsOfType<VideoBoxController>().Where(box => box.PlayVideo != null);
		// Sorting makes the check independent of the order FindObjectsOfType returns. Indices 0 to
		// videos-1 must each appear once; for example, 4 videos need exactly 0, 1, 2, 3.
		Assert.Equal(Enumerable.Range(0, videos), boxes.Select(box => box.VideoIndex).OrderBy(i => i));

		// Back leaves the list; opened again, the reused wagon's back button goes back once.
		Assert.True(Engine.RunUntil(() => !SceneManager.Instance.IsFading, 5f));
		Assert.Equal("", _session.Game.RunCommand("back"));
		Assert.True(Engine.RunUntil(() => !GameSession.SceneShown(SceneData.SceneCategory.VideoWagon) && !SceneManager.Instance.IsFading, 10f));
		Assert.True(_session.Url("bravavo://character/lupi_list", () => GameSession.SceneShown(SceneData.SceneCategory.VideoWagon)));
		// A single handler shows that reopening the reused wagon did not add a second back
		// subscription, which would make the button go back twice.
		Assert.Single(Object.FindObjectOfType<WagonVideosManager>()._backButton.TouchNotification.GetInvocationList());
		_session.AssertNoExceptionSince(mark);
	}

	[Fact]
	public void UnknownHostIsLoggedAndChangesNothing()
	{
		int mark = _session.LogMark;
		_session.Game.RunCommand("url bravavo://nosuchhost/x");
		// Fifteen frames give the link handler time to act before the state is checked.
		Engine.RunFrames(15);

		Assert.Contains(_session.LogSince(mark), line => line.StartsWith("Warning: ") && line.Contains("Unknown host 'nosuchhost'"));
		Assert.True(Game.WorldActive());
		Assert.False(SceneManager.IsLoading);
		Assert.Equal(0, WindowsManager.Instance.GetStackSize());
	}
}
