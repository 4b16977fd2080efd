/*
 * Checks three rules the link handling depends on: how a link maps to an action, that the link
 * queue skips a link that cannot run and goes on to the next one, and that the scene manager
 * ignores a second scene load while one is still waiting.
 */
using Syvelix.BravaVo;
using UnityEngine;
using Xunit;

/// The rules the jobs rest on: link to action mapping, the link queue and the scene load wait.
[Collection("Game")]
public class RuleTests
{
	readonly GameSession _session;

	public RuleTests(GameSession session) { _session = session; session.EnsureWorld(); }

	[Fact]
	public void BuildActionMapsHostsAndNeverExecutesUnknownOrUnparsableLinks()
	{
		// The second argument is false in every call here; the host of the link picks the action
		// type.
		Assert.IsType<LullabyAction>(UrlSchemeAction.BuildAction("bravavo://lullaby", false));
		Assert.IsType<CharacterChestAction>(UrlSchemeAction.BuildAction("bravavo://chest/lupi_list", false));
		// An unknown host or text that is not a link still builds an action, but one that reports
		// it cannot execute.
		Assert.False(UrlSchemeAction.BuildAction("bravavo://nosuchhost/x", false).CanExecute());
		Assert.False(UrlSchemeAction.BuildAction("not a link", false).CanExecute());
	}

	[Fact]
	public void LinkQueueDropsALinkThatCannotExecuteAndRunsTheNext()
	{
		int mark = _session.LogMark;
		// The answer is not checked; the link is only queued ahead of the lullaby link below.
		_session.Game.RunCommand("url bravavo://character/nosuchcharacter");

		Assert.True(_session.Url("bravavo://lullaby", () => GameSession.SceneShown(SceneData.SceneCategory.Lullaby)),
			"current scene: " + SceneManager.Instance.CurrentScene);
		Assert.Contains(_session.LogSince(mark), line => line.Contains("dropped: bravavo://character/nosuchcharacter"));
		_session.AssertNoExceptionSince(mark);
	}

	[Fact]
	public void SceneManagerIgnoresALoadDuringItsLoadWait()
	{
		// Two frames later the first load must still be in its wait, so that the second LoadScene
		// arrives during that wait.
		SceneManager.Instance.LoadScene(SceneData.SceneCategory.Playground, false);
		Engine.RunFrames(2);
		Assert.True(SceneManager.IsLoading);
		SceneManager.Instance.LoadScene(SceneData.SceneCategory.Lullaby, false);

		Assert.True(Engine.RunUntil(() => !SceneManager.IsLoading, 10f));
		Engine.RunFrames(5);
		// The second load was ignored, so the first load's scene is the current one.
		Assert.Equal(SceneData.SceneCategory.Playground, SceneManager.Instance.CurrentScene);
	}
}
