/*
 * Drives the running game through its command console and frame loop to check the playground and
 * each mini-game from opening to its end. A test opens a game either from its playground button
 * (Open) or by deep link from the world (Link). It then waits on scene, fade and object state with
 * Engine.RunUntil and reads private fields through Blanks.Get and the State helper. Most tests
 * leave with BackToPlayground, which also checks the log since the test's mark for exceptions.
 * Every console command is expected to answer with an empty string, so each RunCommand result is
 * compared to "". All tests share one GameSession through the "Game" collection, so tests that
 * change the content location or the server's answering put it back in a finally block.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// The playground and its mini-games, each played from its playground button to its end;
/// the resource downloads they wait for.
[Collection("Game")]
public class PlaygroundTests
{
	/// <summary>
	/// Shared through the "Game" collection, so it outlives this instance and whatever a test
	/// leaves in the game is what the next test starts from.
	/// </summary>
	readonly GameSession _session;

	/// <summary>
	/// xUnit builds a new instance for each test, so EnsureWorld runs before every test in this
	/// class.
	/// </summary>
	public PlaygroundTests(GameSession session) { _session = session; session.EnsureWorld(); }

	[Fact]
	public void StartDownloadsTheContentBundleAndLoadsItsScene()
	{
		// Precondition for the whole class: the content bundle finished downloading during
		// start-up.
		Assert.True(BundlesManager.Instance.IsContentBundleReady());
		// A GameObject named after the content scene of the current location group must exist,
		// which shows the bundle's scene was loaded into the world.
		Assert.NotNull(GameObject.Find(ContentTextureManager.GetContentSceneName(LocationProvider.Instance.CurrentContentLocation.LocationGroup)));
	}

	[Fact]
	public void PlaygroundShowsAButtonPerGameAndHidesLearnToDrawForOtherLanguages()
	{
		// A null button stops in the playground, where the controller holding the mini-game
		// buttons lives.
		Open(null, SceneData.SceneCategory.Playground);
		SkinnablePlaygroundGameButton[] buttons = Object.FindObjectOfType<SkinnablePlaygroundController>()._minigameButtons;
		// Distinct lets two buttons open the same game, while the sorted list must still be
		// exactly these eight scenes with none missing or extra.
		Assert.Equal(new[] { "AnimalsGame", "ColoringBookGame", "ConnectDotsGame", "LearnToDrawGame", "MagicPianoGame", "MemoryGame", "PuzzlesGame", "ShadowsGame" },
			buttons.Select(b => b.MinigameScene.ToString()).Distinct().OrderBy(s => s));
		// Each button must be active and wired to a touch handler; the button's name is the
		// failure message.
		Assert.All(buttons, b => Assert.True(b.gameObject.activeInHierarchy && b.TouchNotification != null, b.name));
		// Leaves the playground so the location can be switched from the world before the
		// playground is opened again.
		Assert.Equal("", _session.Game.RunCommand("back"));
		Assert.True(Engine.RunUntil(Game.WorldActive, 10f));
		_session.EnsureWorld();

		// es-mx has no drawings: the button goes and takes no taps.
		SkinnablePlaygroundGameButton learnToDraw = buttons.First(b => b.MinigameScene == SceneData.SceneCategory.LearnToDrawGame);
		// The handler and the location code are kept so the finally block can put both back for
		// later tests in the shared session.
		var handler = learnToDraw.TouchNotification;
		string location = LocationProvider.Instance.CurrentContentLocation.LocationCode;
		try
		{
			LocationProvider.Instance.SetContentLocation("MX");
			Open(null, SceneData.SceneCategory.Playground);
			Assert.False(learnToDraw.gameObject.activeInHierarchy);
			// Hiding the button also clears its touch handler, which is why the handler is
			// assigned back by hand below.
			Assert.Null(learnToDraw.TouchNotification);
			// Only the learn-to-draw button hides; the other seven stay active.
			Assert.True(buttons.Where(b => b != learnToDraw).All(b => b.gameObject.activeInHierarchy));
		}
		finally
		{
			LocationProvider.Instance.SetContentLocation(location);
			learnToDraw.TouchNotification = handler;
		}
	}

	[Fact]
	public void MemoryLevelButtonChangesTheCardsPairsStayUpMismatchesTurnBackAllPairsWin()
	{
		// The mark limits the exception check in BackToPlayground to log lines written during this
		// test.
		int mark = _session.LogMark;
		Link("memory", SceneData.SceneCategory.MemoryGame);
		MemoryGameController game = Object.FindObjectOfType<MemoryGameController>();
		Assert.True(Engine.RunUntil(() => State(game) == "Playing", 10f), "state: " + State(game));
		// The number of cards dealt at the starting level, used below to tell when a bigger deal
		// is in play.
		int dealt = ((MemoryCard[])Blanks.Get(game, "_playableCards")).Length;
		Assert.Equal("", _session.Game.RunCommand("click incLevelButton"));
		// Waits for both a Playing state and a larger array, because the state alone would already
		// be Playing with the old deal.
		Assert.True(Engine.RunUntil(() => State(game) == "Playing" && ((MemoryCard[])Blanks.Get(game, "_playableCards")).Length > dealt, 10f), "state: " + State(game));
		MemoryCard[] cards = (MemoryCard[])Blanks.Get(game, "_playableCards");
		// Going up one level from 4 cards gives 6, and from any other start it gives 8.
		Assert.Equal(dealt == 4 ? 6 : 8, cards.Length);

		// other is the first card that does not match a, so tapping the two is always a mismatch.
		MemoryCard a = cards[0], other = cards.First(c => !c.IsEqualTo(a));
		Tap(a, other);
		Assert.True(Engine.RunUntil(() => a.State == MemoryCard.CardState.FaceDown && other.State == MemoryCard.CardState.FaceDown && State(game) == "Playing", 5f));
		// ToArray takes a snapshot of the face-down cards, because tapping pairs changes card
		// states while the loop runs.
		foreach (MemoryCard card in cards.Where(c => c.State == MemoryCard.CardState.FaceDown).ToArray())
		{
			// Skips a card already turned up as the partner of an earlier one; if cards 0 and 3
			// pair, card 0's pass flips 3, so 3's pass does nothing.
			if (card.State != MemoryCard.CardState.FaceDown) continue;
			MemoryCard same = cards.First(c => c != card && c.IsEqualTo(card));
			Tap(card, same);
			// _cardsTouched back at 0 means the game has finished with this pair, so the next taps
			// are not taken as a third card.
			Assert.True(Engine.RunUntil(() => card.State == MemoryCard.CardState.FaceUp && same.State == MemoryCard.CardState.FaceUp
				&& (int)Blanks.Get(game, "_cardsTouched") == 0, 5f));
		}
		// Victory comes only after every pair is face up.
		Assert.True(Engine.RunUntil(() => State(game) == "PlayingVictory", 5f), "state: " + State(game));
		BackToPlayground("back", mark);
	}

	[Fact]
	public void ShadowsToyOnItsShadowStaysOnAnotherReturnsAllMatchedWins()
	{
		int mark = _session.LogMark;
		Link("shadows", SceneData.SceneCategory.ShadowsGame);
		ShadowsGameController game = Object.FindObjectOfType<ShadowsGameController>();
		Assert.True(Engine.RunUntil(() => State(game) == "Playing", 10f), "state: " + State(game));
		ShadowsGameLevelController level = game._levelController;
		// Only the first NumberOfPlayableToys toys take part in this level.
		Toy[] toys = level.PlayableToys.Take(level.NumberOfPlayableToys).ToArray();

		// Each pass matches one shadow, so the loop ends once no toy is Ready.
		while (toys.Any(t => t.State == Toy.ToyState.Ready))
		{
			Shadow shadow = level.PlayableShadows.First(s => s != null && s.State == Shadow.ShadowState.Ready);
			// toy is the one that owns the shadow; wrong is any other Ready toy, and it is null
			// once only the right toy is left, so the wrong-drop check is skipped.
			Toy toy = toys.First(t => t.Shadow == shadow), wrong = toys.FirstOrDefault(t => t.State == Toy.ToyState.Ready && t != toy);
			if (wrong != null)
			{
				// The start position is kept to prove that the rejected toy animates back to
				// exactly where it was.
				Vector3 home = wrong.transform.position;
				Assert.Equal("", _session.Game.RunCommand("drag " + wrong.name + " " + shadow.name));
				Assert.True(Engine.RunUntil(() => wrong.State == Toy.ToyState.Animating, 2f));
				Assert.True(Engine.RunUntil(() => wrong.State == Toy.ToyState.Ready, 5f));
				Assert.Equal(home, wrong.transform.position);
			}
			Assert.Equal("", _session.Game.RunCommand("drag " + toy.name + " " + shadow.name));
			// A matched toy ends in None and is no longer Ready, so it drops out of the loop
			// condition.
			Assert.True(Engine.RunUntil(() => toy.State == Toy.ToyState.None, 5f), "toy state: " + toy.State);
			// Its result is not asserted: it only waits for the next shadow or for victory, and
			// the loop condition and the assertion after the loop decide the outcome.
			Engine.RunUntil(() => level.PlayableShadows.Any(s => s != null && s.State == Shadow.ShadowState.Ready) || State(game) == "PlayingVictory", 5f);
		}
		Assert.Equal("PlayingVictory", State(game));
		BackToPlayground("click backButton", mark);
	}

	[Fact]
	public void PuzzlesLockedOneAsksForASubscriptionAFreeOneCompletesWithItsPiecesPlaced()
	{
		int mark = _session.LogMark;
		Open("PuzzlesGameButton", SceneData.SceneCategory.PuzzlesGame);
		PuzzlesGameController game = Object.FindObjectOfType<PuzzlesGameController>();
		// The third puzzle is locked, so the tap must push a subscription popup onto the window
		// stack and load no puzzle.
		Assert.Equal("", _session.Game.RunCommand("click PuzzleButton3"));
		Assert.True(Engine.RunUntil(() => WindowsManager.Instance.GetStackSize() > 0, 5f), "no subscription popup");
		Assert.Null(Object.FindObjectOfType<PuzzleController>());
		SubscriptionPopupNGUI popup = Object.FindObjectOfType<SubscriptionPopupNGUI>();
		// Waits for the popup to reach WaitInput before back, so that the back key closes the
		// popup and the stack empties.
		Assert.True(Engine.RunUntil(() => State(popup) == "WaitInput", 5f));
		Assert.Equal("", _session.Game.RunCommand("back"));
		Assert.True(Engine.RunUntil(() => WindowsManager.Instance.GetStackSize() == 0, 5f));

		Assert.Equal("", _session.Game.RunCommand("click PuzzleButton2"));
		// The free puzzle is ready for input once its controller exists and the input blocker is
		// off.
		Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<PuzzleController>() != null && !game._inputBlocker.activeInHierarchy, 10f));
		Engine.RunFrames(10);
		PuzzleController puzzle = Object.FindObjectOfType<PuzzleController>();
		// The clone name shows the second puzzle's prefab was the one instantiated.
		Assert.Equal("Puzzle02(Clone)", puzzle.name);
		Vector3 start = puzzle._pieces[0].transform.position;
		// Piece1 belongs on Place1, so dropping it on Place2 must mismatch and send the piece back
		// to its start.
		Assert.Equal("", _session.Game.RunCommand("drag Piece1 Place2"));
		Assert.True(Engine.RunUntil(() => State(puzzle._pieces[0]) == "Mismatched", 5f), "piece: " + State(puzzle._pieces[0]));
		Assert.True(Engine.RunUntil(() => State(puzzle._pieces[0]) == "None" && puzzle._pieces[0].transform.position == start, 5f), "piece: " + State(puzzle._pieces[0]));
		foreach (PuzzlePiece piece in puzzle._pieces)
		{
			// The place name is built from the piece's number: "Piece3" gives "Place3".
			Assert.Equal("", _session.Game.RunCommand("drag " + piece.name + " Place" + piece.name.Substring("Piece".Length)));
			// Waits for the match animation to finish before the next drag, so that drags do not
			// overlap.
			Assert.True(Engine.RunUntil(() => State(piece) == "Matched" && !piece.GetComponent<Animation>().isPlaying, 5f), "piece: " + State(piece));
			Engine.RunFrames(8);
		}
		// Index 1 is the second puzzle, the one opened by PuzzleButton2; its board hides once
		// every piece is placed.
		Assert.True(Engine.RunUntil(() => !game._puzzlesInfo[1].Board.activeSelf, 5f), "the puzzle did not complete");
		Assert.Contains(_session.LogSince(mark), line => line.Contains("Level Changed {Name=PuzzlesGame, Level=1"));
		// This test does not go back, so it ends inside the puzzles game.
		_session.AssertNoExceptionSince(mark);
	}

	[Fact]
	public void AnimalsLinkWaitsInThePlaygroundForTheDownloadThenACardShowsItsAnimalAndPlaysItsSound()
	{
		int mark = _session.LogMark;
		// Precondition: the animals resource must not have been downloaded yet, so this test
		// relies on no earlier test having fetched it.
		Assert.False(BundlesManager.Instance.AnimalsResource.IsReady());
		// Without the resource the animals link stops in the playground instead of opening the
		// game.
		Assert.True(_session.Url("bravavo://playground/lupi_and_animals", () => GameSession.SceneShown(SceneData.SceneCategory.Playground)),
			"current scene: " + SceneManager.Instance.CurrentScene);
		Assert.True(Engine.RunUntil(() => !SceneManager.Instance.IsFading, 5f));

		Assert.Equal("", _session.Game.RunCommand("click AnimalsGameButton"));
		// Tapping the button while the resource is missing shows the download popup within 2 s.
		Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<DownloadingResourcesPopup>() != null, 2f), "no download message");
		// Up to 20 s covers the download and the scene load that follows it.
		Assert.True(Engine.RunUntil(() => GameSession.SceneShown(SceneData.SceneCategory.AnimalsGame) && !SceneManager.Instance.IsFading, 20f));
		Assert.True(BundlesManager.Instance.AnimalsResource.IsReady());
		RealAnimalCard card = Object.FindObjectOfType<RealAnimalCard>();
		Assert.Equal("", _session.Game.RunCommand("click Cow"));
		Assert.True(Engine.RunUntil(() => State(card) == "Playing", 5f), "state: " + State(card));
		// The card's texture, label and sound all follow the tapped animal: "cow", "Cow" and
		// "AnimalCow".
		Assert.Equal("cow", card._imageTexture.mainTexture.name);
		Assert.Equal("Cow", card._label.text);
		Assert.True(AudioManager.Instance.SoundPlaying("AnimalCow"));
		// The card goes back to None after playing, which is the state BackToPlayground is called
		// in.
		Assert.True(Engine.RunUntil(() => State(card) == "None", 5f), "state: " + State(card));
		BackToPlayground("click backButton", mark);
	}

	[Fact]
	public void ColoringBookAreaTakesTheChosenColourMixerAndWandChangeColoursPagesTurn()
	{
		int mark = _session.LogMark;
		Open("ColoringBookGameButton", SceneData.SceneCategory.ColoringBookGame);
		ColoringBookGameController game = Object.FindObjectOfType<ColoringBookGameController>();
		BookController book = game._bookController;
		// The book is ready when it shows coloring index 1 and its state is Idle.
		Assert.True(Engine.RunUntil(() => (int)Blanks.Get(book, "_currentColoringIndice") == 1 && State(book, "_currentBookState") == "Idle", 5f));
		// The front page's texture is kept so the page turn can be checked to replace it.
		UIChangableColorTexture page = ((DrawPageLoader)Blanks.Get(book, "_frontPage")).ColorTexture;

		Assert.Equal("", _session.Game.RunCommand("click Blue"));
		// Picking a colour and then tapping the area paints the page, which shows at pixel (0, 0)
		// of its colour ramp.
		Assert.Equal("", _session.Game.RunCommand("click colorTexture"));
		Engine.RunFrames(6);
		Color blue = game._PalletRoot.transform.Find("Blue").GetComponent<ColorButtonController>().ButtonColor;
		Assert.Equal(blue, page.ColorRamp.GetPixel(0, 0));

		Assert.Equal("", _session.Game.RunCommand("click Yellow"));
		Engine.RunFrames(3);
		Assert.Equal("", _session.Game.RunCommand("click mixer"));
		Engine.RunFrames(3);
		Color yellow = game._PalletRoot.transform.Find("Yellow").GetComponent<ColorButtonController>().ButtonColor;
		// The mixer averages each channel; blue (0, 0, 1) with yellow (1, 1, 0) would give (0.5,
		// 0.5, 0.5), and this Color constructor sets alpha to 1.
		Assert.Equal(new Color((blue.r + yellow.r) / 2, (blue.g + yellow.g) / 2, (blue.b + yellow.b) / 2), game._palletManager.CurrentColor);
		// The pixel at (10, 0) is read before the wand so that any change over the next 40 frames
		// counts.
		Color before = page.ColorRamp.GetPixel(10, 0);
		Assert.Equal("", _session.Game.RunCommand("click wandController"));
		Engine.RunFrames(40);
		Assert.NotEqual(before, page.ColorRamp.GetPixel(10, 0));

		Assert.Equal("", _session.Game.RunCommand("click forwardButton"));
		Assert.True(Engine.RunUntil(() => (int)Blanks.Get(book, "_currentColoringIndice") == 2 && State(book, "_currentBookState") == "Idle", 5f));
		// After the page turn the front page must hold a different texture object.
		Assert.NotSame(page, ((DrawPageLoader)Blanks.Get(book, "_frontPage")).ColorTexture);
		BackToPlayground("back", mark);
	}

	[Fact]
	public void ConnectDotsAWrongDotDoesNotJoinDotsInOrderCompleteThePicture()
	{
		int mark = _session.LogMark;
		Link("connect_dots", SceneData.SceneCategory.ConnectDotsGame);
		ConnectDotsGameController game = Object.FindObjectOfType<ConnectDotsGameController>();
		// The level object is read once; the four star checks and the completion checks below all
		// use it.
		ConnectDotsLevel level = (ConnectDotsLevel)Blanks.Get(game, "_currentLevel");
		// The level is ready once all four dot stars exist; the extra frames let them settle
		// before input.
		Assert.True(Engine.RunUntil(() => level.GetComponentsInChildren<ConnectDotsStarController>().Length == 4, 5f));
		Engine.RunFrames(15);
		// Skipping Dot2 must not draw a line, so both the dot and the line counters stay at 0.
		Assert.Equal("", _session.Game.RunCommand("drag Dot1 Dot3"));
		Engine.RunFrames(20);
		Assert.Equal(0, (int)Blanks.Get(game, "_dot"));
		Assert.Equal(0, (int)Blanks.Get(game, "lineIndex"));

		// Four joins in order, the last closing back to Dot1, draw every line of the four-dot
		// shape.
		foreach (string[] join in new[] { new[] { "Dot1", "Dot2" }, new[] { "Dot2", "Dot3" }, new[] { "Dot3", "Dot4" }, new[] { "Dot4", "Dot1" } })
		{
			Assert.Equal("", _session.Game.RunCommand("drag " + join[0] + " " + join[1]));
			Engine.RunFrames(20);
		}
		Assert.True(level.Completed);
		Assert.True(Engine.RunUntil(() => level.ConnectDotsImageController.gameObject.activeInHierarchy, 5f), "no picture");
		BackToPlayground("click backButton", mark);
	}

	[Fact]
	public void LearnToDrawDrawingHandsItsJsonToTheActivityAndTheGameComesBack()
	{
		int mark = _session.LogMark;
		Open("LearnToDrawGameButton", SceneData.SceneCategory.LearnToDrawGame);
		Assert.Equal("", _session.Game.RunCommand("click Drawing2"));
		// The activity writes an end line to the log when it returns to the game.
		Assert.True(Engine.RunUntil(() => _session.LogSince(mark).Any(line => line.Contains("Learn to draw activity ends")), 10f));
		Engine.RunFrames(10);
		// The JSON handed to the activity is read from its log line: the second drawing is "Fish",
		// and the note is the localized string.
		string json = _session.LogSince(mark).First(line => line.Contains("Learn to draw activity: {"));
		Assert.Contains("\"title\":\"Fish\"", json);
		Assert.Contains("\"note\":\"" + LocationProvider.Instance.GetString("LearnToDrawNoteKey") + "\"", json);
		// After the activity the learn-to-draw scene is shown again.
		Assert.True(GameSession.SceneShown(SceneData.SceneCategory.LearnToDrawGame));
		BackToPlayground("back", mark);
	}

	[Fact]
	public void LearnToDrawDownloadThatFailsLeavesTheGameClosed()
	{
		ResourceZipManager zip = ZipManager.Instance.LearnToDrawResource;
		Open(null, SceneData.SceneCategory.Playground);
		// Only a ready resource needs to be cleared; otherwise it is already missing.
		if (zip.IsReady())
		{
			// As a fresh install: nothing extracted, nothing loaded.
			Directory.Delete(StoragePlugin.InternalDataPath + "/MiniGames/LearnToDraw/", true);
			zip.Unload();
		}
		// With the server not answering, the download fails; the finally block turns answering
		// back on for later tests.
		_session.Server.Answering = false;
		try
		{
			Assert.Equal("", _session.Game.RunCommand("click LearnToDrawGameButton"));
			// The download must start within 2 s of the tap; the next wait covers its failure and
			// the closing of the popup.
			Assert.True(Engine.RunUntil(() => zip.ExecutingDownloading, 2f));
			Assert.True(Engine.RunUntil(() => !zip.ExecutingDownloading && Object.FindObjectOfType<DownloadingResourcesPopup>() == null, 15f));
			Engine.RunFrames(10);
			// After the failure the resource is still not ready and the playground is still shown,
			// so the game never opened.
			Assert.False(zip.IsReady());
			Assert.True(GameSession.SceneShown(SceneData.SceneCategory.Playground));
		}
		finally
		{
			_session.Server.Answering = true;
		}
	}

	[Fact]
	public void PianoKeysPlayTheirNotesAndASongsNotesFallToTheirKeys()
	{
		int mark = _session.LogMark;
		Link("piano", SceneData.SceneCategory.MagicPianoGame);
		MagicPianoGameController game = Object.FindObjectOfType<MagicPianoGameController>();
		// The piano mode is the one shown when the game is opened by its link.
		Assert.True(game._pianoGame.gameObject.activeSelf);
		Assert.Equal("", _session.Game.RunCommand("click KeyG"));
		// The key's note is found among the audio manager's dynamic sources by clip name, "PianoG"
		// for KeyG.
		Assert.True(Engine.RunUntil(() => ((List<AudioSource>)Blanks.Get(AudioManager.Instance, "_dynamicAudioSources"))
			.Any(a => a.isPlaying && a.clip.name == "PianoG"), 2f), "the key's note did not play");

		PianoHeroMusicController hero = game._pianoGame.GetComponent<PianoHeroMusicController>();
		List<FallingNote> falling = null;
		Assert.Equal("", _session.Game.RunCommand("click SongTwinkle"));
		// The song pauses whenever a note reaches its key; each pass reads the falling notes and
		// taps the key of the first note's pitch, seven times in all.
		for (int i = 0; i < 7; i++)
		{
			Assert.True(Engine.RunUntil(() => hero.SongPaused, 10f), "note " + i + " did not reach its key");
			falling = (List<FallingNote>)Blanks.Get(hero, "_fallingNotes");
			Assert.Equal("", _session.Game.RunCommand("click Key" + falling[0].Pitch));
			Engine.RunFrames(3);
		}
		// The last list read is checked; the song is over once it is empty and the state is back
		// to Idle.
		Assert.True(Engine.RunUntil(() => falling.Count == 0 && State(hero, "_currentState") == "Idle", 5f));
		Assert.Contains(_session.LogSince(mark), line => line.Contains("Level Changed {Name=MagicPianoGame, Level=1"));
		BackToPlayground("back", mark);
	}

	[Fact]
	public void PianoColoursThenNumbersButtonsEachShowOnlyTheirMode()
	{
		int mark = _session.LogMark;
		Open("PianoColorsButton", SceneData.SceneCategory.MagicPianoGame);
		MagicPianoGameController game = Object.FindObjectOfType<MagicPianoGameController>();
		// All six modes are listed so that Assert.Single proves exactly one of them is active.
		MagicPianoGameModeController[] modes = { game._pianoGame, game._animalsGame, game._colorsGame, game._leavesGame, game._numbersGame, game._starsGame };
		Assert.True(Engine.RunUntil(() => game._colorsGame.gameObject.activeInHierarchy, 3f));
		Assert.Single(modes, m => m.gameObject.activeInHierarchy);
		// BackToPlayground reuses the test's first mark, so the exception check covers the whole
		// test.
		BackToPlayground("click backButton", mark);

		// The controller found before is checked again, so the same game object is expected when
		// the piano is reopened from the playground.
		Assert.Equal("", _session.Game.RunCommand("click PianoNumbersButton"));
		Assert.True(Engine.RunUntil(() => GameSession.SceneShown(SceneData.SceneCategory.MagicPianoGame) && !SceneManager.Instance.IsFading && game._numbersGame.gameObject.activeInHierarchy, 10f));
		Assert.Single(modes, m => m.gameObject.activeInHierarchy);
		Assert.Equal("", _session.Game.RunCommand("click StarsMode"));
		Assert.True(Engine.RunUntil(() => game._starsGame.gameObject.activeInHierarchy, 3f));
		Assert.Single(modes, m => m.gameObject.activeInHierarchy);
		// One tap on back ends the reused game once.
		int back = _session.LogMark;
		BackToPlayground("click backButton", mark);
		Assert.Single(_session.LogSince(back), line => line.Contains("end timed Abriu Brincadeira: MagicPianoGame"));
	}

	[Fact]
	public void PianoLeftDuringASongsCountdownTakesItsModeButtonsOnReturn()
	{
		int mark = _session.LogMark;
		Link("piano", SceneData.SceneCategory.MagicPianoGame);
		MagicPianoGameController game = Object.FindObjectOfType<MagicPianoGameController>();
		// Going back five frames after the song starts leaves the piano during the song's
		// countdown.
		Assert.Equal("", _session.Game.RunCommand("click SongTwinkle"));
		Engine.RunFrames(5);
		BackToPlayground("back", mark);

		Assert.Equal("", _session.Game.RunCommand("click PianoNumbersButton"));
		Assert.True(Engine.RunUntil(() => GameSession.SceneShown(SceneData.SceneCategory.MagicPianoGame) && !SceneManager.Instance.IsFading && game._numbersGame.gameObject.activeInHierarchy, 10f));
		Assert.Equal("", _session.Game.RunCommand("click StarsMode"));
		// On return, a mode button must still switch modes even though the game was left
		// mid-countdown.
		Assert.True(Engine.RunUntil(() => game._starsGame.gameObject.activeInHierarchy, 3f), "the mode buttons stay blocked");
		BackToPlayground("click backButton", mark);
	}

	/// Opens the playground from its wagon, then the game from its button (none: stays in the playground).
	void Open(string button, SceneData.SceneCategory game)
	{
		// The playground is always opened from its wagon, so the caller must be in the world.
		Assert.Equal("", _session.Game.RunCommand("click PlaygroundClassic(Clone)"));
		Assert.True(Engine.RunUntil(() => GameSession.SceneShown(SceneData.SceneCategory.Playground) && !SceneManager.Instance.IsFading, 15f));
		if (button == null) return;
		Assert.Equal("", _session.Game.RunCommand("click " + button));
		// Up to 20 s allows for a scene load after the playground's own fade.
		Assert.True(Engine.RunUntil(() => GameSession.SceneShown(game) && !SceneManager.Instance.IsFading, 20f), "current scene: " + SceneManager.Instance.CurrentScene);
	}

	/// Opens the game by its deep link from the world.
	void Link(string game, SceneData.SceneCategory scene)
	{
		// Url reports whether the condition held after the link was sent; its result carries the
		// pass or fail of the test.
		Assert.True(_session.Url("bravavo://playground/" + game, () => GameSession.SceneShown(scene) && !SceneManager.Instance.IsFading),
			"current scene: " + SceneManager.Instance.CurrentScene);
	}

	/// Leaves the game by Android's back key or its back button; the playground shows, nothing threw.
	void BackToPlayground(string command, int mark)
	{
		// The command is either "back" or "click backButton", depending on how the game is left.
		Assert.Equal("", _session.Game.RunCommand(command));
		Assert.True(Engine.RunUntil(() => GameSession.SceneShown(SceneData.SceneCategory.Playground) && !SceneManager.Instance.IsFading, 10f),
			"current scene: " + SceneManager.Instance.CurrentScene);
		// Checks every log line since the caller's mark, including those written while the game
		// was being played.
		_session.AssertNoExceptionSince(mark);
	}

	/// <summary>
	/// Runs three frames after each touch so the game handles one touch before the next arrives.
	/// </summary>
	void Tap(params Component[] objects)
	{
		foreach (Component c in objects) { UICamera.Touch(c.gameObject); Engine.RunFrames(3); }
	}

	/// <summary>
	/// Reads a private field, "_state" by default, and returns its value as text, so enum states
	/// compare by name, such as "Playing".
	/// </summary>
	static string State(Component c, string field = "_state") { return Blanks.Get(c, field).ToString(); }
}
