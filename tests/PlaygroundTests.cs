using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// The playground and its mini-games, each played from its playground button to its end.
[Collection("Game")]
public class PlaygroundTests
{
	readonly GameSession _session;

	public PlaygroundTests(GameSession session) { _session = session; session.EnsureWorld(); }

	[Fact]
	public void MemoryPairsStayUpMismatchesTurnBackAndAllPairsWin()
	{
		int mark = _session.LogMark;
		Open("MemoryGameButton", SceneData.SceneCategory.MemoryGame);
		MemoryGameController game = Object.FindObjectOfType<MemoryGameController>();
		Assert.True(Engine.RunUntil(() => State(game) == "Playing", 10f), "state: " + State(game));
		MemoryCard[] cards = (MemoryCard[])Blanks.Get(game, "_playableCards");
		Assert.Equal(4, cards.Length);

		MemoryCard a = cards[0], same = cards.First(c => c != a && c.IsEqualTo(a)), other = cards.First(c => !c.IsEqualTo(a));
		Tap(a, other);
		Assert.True(Engine.RunUntil(() => a.State == MemoryCard.CardState.FaceDown && other.State == MemoryCard.CardState.FaceDown && State(game) == "Playing", 5f));
		Tap(a, same);
		Assert.True(Engine.RunUntil(() => a.State == MemoryCard.CardState.FaceUp && same.State == MemoryCard.CardState.FaceUp && (int)Blanks.Get(game, "_cardsTouched") == 0, 5f));
		MemoryCard[] rest = cards.Where(c => c.State == MemoryCard.CardState.FaceDown).ToArray();
		Tap(rest[0], rest[1]);
		Assert.True(Engine.RunUntil(() => State(game) == "PlayingVictory", 5f), "state: " + State(game));
		_session.AssertNoExceptionSince(mark);
	}

	[Fact]
	public void ShadowsToyOnItsShadowStaysOnAnotherReturnsAllMatchedWins()
	{
		int mark = _session.LogMark;
		Open("ShadowsGameButton", SceneData.SceneCategory.ShadowsGame);
		ShadowsGameController game = Object.FindObjectOfType<ShadowsGameController>();
		Assert.True(Engine.RunUntil(() => State(game) == "Playing", 10f), "state: " + State(game));
		ShadowsGameLevelController level = game._levelController;
		Assert.Equal(3, level.NumberOfPlayableToys);
		Assert.Equal(1, level.NumberOfPlayableShadows);

		for (int i = 0; i < 3; i++)
		{
			Shadow shadow = level.PlayableShadows.First(s => s != null && s.State == Shadow.ShadowState.Ready);
			Toy toy = level.PlayableToys.Take(3).First(t => t.Shadow == shadow), wrong = level.PlayableToys.Take(3).FirstOrDefault(t => t.State == Toy.ToyState.Ready && t != toy);
			if (wrong != null)
			{
				Vector3 home = wrong.transform.position;
				DragOnto(wrong, shadow);
				Assert.True(Engine.RunUntil(() => wrong.State == Toy.ToyState.Ready, 5f));
				Assert.Equal(home, wrong.transform.position);
			}
			DragOnto(toy, shadow);
			Assert.True(Engine.RunUntil(() => toy.State == Toy.ToyState.None, 5f), "toy state: " + toy.State);
			Engine.RunUntil(() => level.PlayableShadows.Any(s => s != null && s.State == Shadow.ShadowState.Ready) || State(game) == "PlayingVictory", 5f);
		}
		Assert.Equal("PlayingVictory", State(game));
		_session.AssertNoExceptionSince(mark);
	}

	[Fact]
	public void AnimalsCardTappedShowsItsAnimalAndPlaysItsSound()
	{
		int mark = _session.LogMark;
		Open("AnimalsGameButton", SceneData.SceneCategory.AnimalsGame);
		RealAnimalCard card = Object.FindObjectOfType<RealAnimalCard>();
		Assert.Equal("", _session.Game.RunCommand("click Cow"));
		Assert.True(Engine.RunUntil(() => State(card) == "Playing", 5f), "state: " + State(card));
		Assert.Equal("cow", card._imageTexture.mainTexture.name);
		Assert.Equal("Cow", card._label.text);
		Assert.True(AudioManager.Instance.SoundPlaying("AnimalCow"));
		Assert.True(Engine.RunUntil(() => State(card) == "None", 5f), "state: " + State(card));
		_session.AssertNoExceptionSince(mark);
	}

	[Fact]
	public void LearnToDrawDrawingHandsItsJsonToTheActivityAndTheGameComesBack()
	{
		int mark = _session.LogMark;
		Open("LearnToDrawGameButton", SceneData.SceneCategory.LearnToDrawGame);
		Assert.Equal("", _session.Game.RunCommand("click Drawing2"));
		Assert.True(Engine.RunUntil(() => _session.LogSince(mark).Any(line => line.Contains("Learn to draw activity ends")), 10f));
		Engine.RunFrames(10);
		Assert.Contains(_session.LogSince(mark), line => line.Contains("Learn to draw activity: {") && line.Contains("\"title\":\"Fish\""));
		Assert.True(GameSession.SceneShown(SceneData.SceneCategory.LearnToDrawGame));
		_session.AssertNoExceptionSince(mark);
	}

	void DragOnto(Component c, Component target)
	{
		Vector3 d = (target.transform.position - c.transform.position) * 360f;
		UICamera.Drag(c.gameObject, new Vector2(d.x, d.y));
		Engine.RunFrames(3);
	}

	/// Opens the playground from its wagon, then the game from its button.
	void Open(string button, SceneData.SceneCategory game)
	{
		Assert.Equal("", _session.Game.RunCommand("click PlaygroundClassic(Clone)"));
		Assert.True(Engine.RunUntil(() => GameSession.SceneShown(SceneData.SceneCategory.Playground) && !SceneManager.Instance.IsFading, 15f));
		Assert.Equal("", _session.Game.RunCommand("click " + button));
		Assert.True(Engine.RunUntil(() => GameSession.SceneShown(game) && !SceneManager.Instance.IsFading, 20f), "current scene: " + SceneManager.Instance.CurrentScene);
	}

	void Tap(params Component[] objects)
	{
		foreach (Component c in objects) { UICamera.Touch(c.gameObject); Engine.RunFrames(3); }
	}

	static string State(Component c) { return Blanks.Get(c, "_state").ToString(); }
}
