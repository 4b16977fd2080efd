using System;
using System.Collections.Generic;
using System.Linq;
using Syvelix.BravaVo;
using UnityEngine;
using Object = UnityEngine.Object;

/// The playground and its mini-games: the scenes' parts and the values their prefabs are given by
/// hand; and the content scene that the loader's initial bundle brings. The games place their
/// objects in world units (the camera shows 1 unit above and below the centre); their UI panels
/// scale base pixels (1536 high) to that, as NGUI's root does.
public static partial class Scenes
{
	/// The playground's game buttons, each opening its scene (the piano's colours and numbers buttons
	/// open it in that mode).
	static readonly string[] PlaygroundGames = {
		"MemoryGame", "ShadowsGame", "PuzzlesGame", "AnimalsGame", "ColoringBookGame", "ConnectDotsGame", "LearnToDrawGame",
		"MagicPianoGame", "PianoColors", "PianoNumbers" };

	static partial void PlaygroundSetups()
	{
		AddParts(
			"MemoryGameController._prefabCard: Animation MemoryCardAnimator", "MemoryGameController._sprites: 20",
			"VictoryAnimationManager._victoryAnimationPrefab _lupiSkeleton _yeahStripSkeleton _fadeBGSkeleton: prefab SkeletonAnimation",
			"ShadowsGameController._toyList: 10", "Toy._shadow: ShadowAnimator BoxCollider",
			"ShadowsGameLevelController._toyPositions: 10",
			"AnimalsGameController._listParent: UIPanel UIScrollView", "AnimalsGameController._fade: UIPanel", "AnimalsGameController._cardList: 4",
			"LearnToDrawGameController._listParent: UIPanel UIScrollView", "LearnToDrawGameController._learnToDrawButtonArray: 4",
			"ColoringBookGameController._forwardButton _backButton: BoxCollider UISprite ColoringBookPageButton",
			"BookController._pagePrefab _bookCover: prefab DrawPageLoader", "BookController._drawings: 3",
			"PuzzlesGameController._listParent: UIPanel UIScrollView", "PuzzlesGameController._board3Pieces _board4Pieces _board6Pieces _board9Pieces: UIPanel",
			"PuzzlesGameController._puzzleButtons: 8", "AntPoolController._ants: 9",
			"ConnectDotsGameController._levels: 2", "ConnectDotsLevel._dots: 4", "ConnectDotsLevel._connectDotsImageController: Animation ConnectDotsImageController",
			"ConnectDotsGameController._starControllerPrefab: Animation ConnectDotsStarController", "ConnectDotsStarController._images: 2",
			"CountDownAnimationController._keyBallsAlphas: 7");

		Blanks.Setups["SkinnablePlaygroundController"] = c => Blanks.Set(c, "_minigameButtons", PlaygroundGames.Select(game => {
			bool piano = game.StartsWith("Piano");
			SkinnablePlaygroundGameButton button = (SkinnablePlaygroundGameButton)Blanks.Add(Blanks.Child(c.gameObject, game + "Button"),
				piano ? "SkinnablePlayground" + game + "Button" : "SkinnablePlaygroundGameButton");
			button._minigameScene = piano ? SceneData.SceneCategory.MagicPianoGame : (SceneData.SceneCategory)Enum.Parse(typeof(SceneData.SceneCategory), game);
			return button;
		}).ToArray());

		// Memory: the card's flips are clips of its Animation; dealing and collecting take half a second.
		Blanks.Setups["MemoryCardAnimator"] = c => {
			Clips(c, 0.3f, "FlipUp", "FlipDown", "Mismatch");
			Blanks.Set(c, "_enterInGameTime", 0.5f);
			Blanks.Set(c, "_pickUpTime", 0.5f);
		};
		Blanks.Setups["MemoryGameLevelButton"] = c => { OnSelf(c, "_uiButton", "_uiSprite"); Blanks.Set(c, "_applyAlphaTime", 0.3f); };

		// Shadows: a toy fades in, is grabbed, shakes (its UnmatchToy clip), returns, matches and goes
		// to the chest; its shadow (beside the toys, not under one) pops in and fades when matched.
		Blanks.Setups["ToyAnimator"] = c => {
			Clips(c, 0.4f, "UnmatchToy");
			foreach (string time in new[] { "_enterInGameTime", "_grabTime", "_returnToOriginTime", "_matchTime", "_saveInChestTime" }) Blanks.Set(c, time, 0.3f);
		};
		Blanks.Setups["ShadowAnimator"] = c => {
			foreach (string time in new[] { "_enterInGameTime", "_scaleBackToNormalTime", "_matchTime" }) Blanks.Set(c, time, 0.3f);
		};
		Blanks.Setups["Toy"] = c => {
			Blanks.Add(c.gameObject, "Animation", "ToyAnimator");
			Blanks.Add(Blanks.Child(c.gameObject, "sprite"), "UISprite");
			Toy toy = (Toy)c;
			c.name = "Toy" + (int.Parse(c.name.Substring("toyList".Length)) + 1);
			toy._shadow.name = c.name.Replace("Toy", "Shadow");
			toy._shadow.transform.SetParent(c.transform.parent);
			toy._shadow.GetComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 1f);
		};
		Blanks.Setups["Shadow"] = c => Blanks.Add(Blanks.Child(c.gameObject, "sprite"), "UISprite");
		Blanks.Setups["ShadowsGameController"] = c => SceneCamera(c);
		// Toys wait on a row of ten spots low on the screen; one, two or three shadows show above.
		Blanks.Setups["ShadowsGameLevelController"] = c => {
			ShadowsGameLevelController level = (ShadowsGameLevelController)c;
			for (int i = 0; i < level._toyPositions.Length; i++) level._toyPositions[i].localPosition = new Vector3(-1.5f + i / 3f, -0.6f, 0f);
			level._shadowPositions = Enumerable.Range(1, 3).Select(n => new ShadowPositionsStructure {
				_name = n + " shadows",
				_shadowPositions = Enumerable.Range(0, n).Select(i => {
					Transform spot = Blanks.Child(c.gameObject, "shadowSpot" + n + i).transform;
					spot.localPosition = new Vector3((i - (n - 1) / 2f) * 0.8f, 0.4f, 0f);
					return spot;
				}).ToArray() }).ToArray();
		};

		// Animals: a card per animal in the scrolling list, each with its picture (in the animals
		// bundle), sound and name; the big card flies in and out in a third of a second, over a fade
		// that starts clear.
		Blanks.Setups["AnimalsGameController"] = c => {
			AnimalsGameController game = (AnimalsGameController)c;
			game._fade.GetComponent<UIPanel>().alpha = 0f;
			string[] animals = { "Dog", "Cat", "Cow", "Duck" };
			for (int i = 0; i < animals.Length; i++)
			{
				AnimalCard card = game._cardList[i];
				card.name = card._animalName = animals[i];
				card.transform.SetParent(game._listParent.transform);
				card._assetList = new[] { new AnimalCard.AnimalAssets { audioName = "Animal" + animals[i], imageName = animals[i].ToLowerInvariant(), nameKey = "Animal" + animals[i] + "Key" } };
			}
		};
		Blanks.Setups["RealAnimalCard"] = c => { Blanks.Set(c, "_showingTime", 0.3f); Blanks.Set(c, "_hidingTime", 0.3f); };

		// Learn to draw: a button per drawing of the downloaded learn_to_draw.json, in the list.
		Blanks.Setups["LearnToDrawGameController"] = c => {
			LearnToDrawGameController game = (LearnToDrawGameController)c;
			for (int i = 0; i < game._learnToDrawButtonArray.Length; i++)
			{
				game._learnToDrawButtonArray[i].name = "Drawing" + (i + 1);
				game._learnToDrawButtonArray[i].transform.SetParent(game._listParent.transform);
			}
		};

		// Coloring book: the palette (a colour button each, with its toggle, and the mixer), the pages
		// (the cover and one per drawing, whose colour texture takes the taps), the flip tweens
		// (off until a flip plays them; their end ends the flip) and the page pool under the drawings.
		Blanks.Setups["ColoringBookGameController"] = c => {
			ColoringBookGameController game = (ColoringBookGameController)c;
			foreach (ColoringBookPageButton button in new[] { game._forwardButton, game._backButton }) button._flipPageSound = "PageFlip";
			Blanks.Set(Blanks.Add(Blanks.Child(game._PalletRoot, "mixer"), "ColorMixerController"), "_mixingSound", "MixColors");
			foreach (KeyValuePair<string, Color> color in new Dictionary<string, Color> { { "Red", new Color(1f, 0f, 0f) }, { "Yellow", new Color(1f, 0.9f, 0f) }, { "Blue", new Color(0f, 0.3f, 1f) }, { "Green", new Color(0f, 0.7f, 0.2f) } })
			{
				GameObject button = Blanks.Child(game._PalletRoot, color.Key);
				button.AddComponent<UIToggle>();
				ColorButtonController colorButton = (ColorButtonController)Blanks.Add(button, "ColorButtonController");
				colorButton._buttonColor = color.Value;
				colorButton._buttonSound = "Select";
			}
			game._wandController._wandSound = "MagicWand";
			BookController book = game._bookController;
			book._pagePoolRoot.transform.SetParent(game._drawingRoot.transform);
			book._pageFlipSoundName = "PageFlip";
			for (int i = 0; i < book._drawings.Length; i++)
			{
				book._drawings[i]._colorImage = "page0" + (i + 1) + "_color";
				book._drawings[i]._outlineImage = "page0" + (i + 1) + "_outline";
			}
			foreach (TweenScale flip in new[] { book._pageFlipperForward, book._pageFlipperBackward })
			{
				flip.enabled = false;
				flip.duration = 0.5f;
				flip.onFinished.Add(new EventDelegate(book.PageFlipEnded));
			}
		};
		Blanks.Setups["DrawPageLoader"] = c => {
			DrawPageLoader page = (DrawPageLoader)c;
			page._colorTexture.gameObject.AddComponent<BoxCollider>();
			DrawingColorManager drawing = page._colorTexture.gameObject.AddComponent<DrawingColorManager>();
			drawing._outLine = page._outlineTexture;
			drawing._paintSound = "Paint";
			Blanks.Fill(drawing);
		};

		// Puzzles: eight buttons in the hub's list (the first two free, the others locked without a
		// subscription), each opening its puzzle from the puzzles bundle on the board of its size;
		// the game panel scales base pixels to world units; an ant per piece may walk by.
		Blanks.Setups["PuzzlesGameController"] = c => {
			PuzzlesGameController game = (PuzzlesGameController)c;
			SceneCamera(c);
			game._puzzleGame.transform.localScale = Vector3.one * ScreenUtils.MINIGAME_SCALE;
			GameObject[] boards = { game._board3Pieces, game._board4Pieces, game._board6Pieces, game._board9Pieces };
			for (int i = 0; i < game._puzzleButtons.Length; i++)
			{
				PuzzlesButton button = game._puzzleButtons[i];
				button.name = "PuzzleButton" + (i + 1);
				button.transform.SetParent(game._listParent.transform);
				button._free = i < 2;
			}
			game._puzzlesInfo = Enumerable.Range(0, 8).Select(i => new PuzzlesGameController.PuzzleInfo { _name = PuzzleName(i), _board = boards[i / 2], _numberOfPieces = PuzzlePieces[i / 2] }).ToArray();
			game._listParent.transform.SetParent(game._puzzleHub.transform);
			game._antPoolController.transform.SetParent(game._puzzleGame.transform);
		};
		for (int i = 0; i < 8; i++)
		{
			int pieces = PuzzlePieces[i / 2];
			string name = PuzzleName(i);
			Engine.RegisterPrefab(name, () => Puzzle(name, pieces));
		}
		Blanks.Setups["AntController"] = c => { ((AntController)c)._sprite.width = 100; ((AntController)c)._sprite.height = 60; };

		// Connect the dots: two levels of four dots (a square, a diamond) with their pictures; the
		// camera shows a unit above and below; the line takes a point per 0.02 units the finger moves;
		// a level slides in at a speed that never stops before it is in place.
		Blanks.Setups["ConnectDotsGameController"] = c => {
			ConnectDotsGameController game = (ConnectDotsGameController)c;
			game._camera.orthographicSize = 1f;
			game.minPixelMove = 0.02f;
			game._levelAnimationCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0.5f));
			for (int l = 0; l < game._levels.Length; l++)
			{
				game._levels[l].name = l == 0 ? "Square" : "Diamond";
				game._levels[l]._connectDotsImageController._soundName = "Right";
				for (int i = 0; i < 4; i++)
				{
					ConnectDotsDot dot = game._levels[l]._dots[i];
					dot.name = "Dot" + (i + 1);
					dot._soundName = "Star0" + (i + 1);
					float angle = Mathf.PI / 2f * i + (l == 0 ? Mathf.PI * 3f / 4f : Mathf.PI / 2f);
					dot.transform.localPosition = new Vector3(0.6f * Mathf.Cos(angle), 0.6f * Mathf.Sin(angle), 0f);
				}
			}
		};
		Blanks.Setups["ConnectDotsImageController"] = c => Clips(c, 1f, "Picture");

		// Magic piano: six modes of seven keys (only the piano's on at start), one carousel that turns
		// to a mode, and one camera; the piano mode also plays piano hero (see PianoHero).
		Blanks.Setups["MagicPianoGameController"] = c => {
			MagicPianoGameController game = (MagicPianoGameController)c;
			game._camera.orthographicSize = 1f;
			CarouselController carousel = game._carouselController;
			carousel.transform.localPosition = new Vector3(0f, 0.7f, 0f);
			Replace(carousel, "_camera", game._camera);
			var modes = new[] {
				(MagicPianoGameController.MagicPianoMode.PIANO, game._pianoGame), (MagicPianoGameController.MagicPianoMode.ANIMALS, game._animalsGame),
				(MagicPianoGameController.MagicPianoMode.NUMBERS, game._numbersGame), (MagicPianoGameController.MagicPianoMode.COLORS, game._colorsGame),
				(MagicPianoGameController.MagicPianoMode.LEAVES, game._leavesGame), (MagicPianoGameController.MagicPianoMode.STARS, game._starsGame) };
			carousel._carouselButtons = modes.Select((mode, i) => {
				GameObject go = Blanks.Child(carousel.gameObject, char.ToUpperInvariant(mode.Item1.ToString()[0]) + mode.Item1.ToString().Substring(1).ToLowerInvariant() + "Mode");
				go.transform.localPosition = new Vector3(0.4f * Mathf.Sin(i * Mathf.PI / 3f), 0.4f * Mathf.Cos(i * Mathf.PI / 3f), 0f);
				CarouselButton button = go.AddComponent<CarouselButton>();
				button._camera = game._camera;
				button._carouselController = carousel;
				button._mode = mode.Item1;
				button._buttonDegree = i * 60;
				button._leftButtonDegree = (i * 60 + 60) % 360;
				button._rightButtonDegree = (i * 60 + 300) % 360;
				Blanks.Fill(button);
				return go;
			}).ToArray();
			foreach (var mode in modes)
			{
				Replace(mode.Item2, "_camera", game._camera);
				mode.Item2._buttons = Enumerable.Range(0, 7).Select(i => PianoKey(mode.Item2.gameObject, i, game)).ToArray();
				mode.Item2.gameObject.SetActive(mode.Item1 == MagicPianoGameController.MagicPianoMode.PIANO);
			}
			PianoHero(game);
		};

		// The content bundle holds a scene per location group (ContentUS...): the banners'
		// ContentTextureManager, loaded once the bundle is in.
		foreach (LocationGroup group in LocationGroup.Elements)
		{
			string name = ContentTextureManager.GetContentSceneName(group.ToString());
			Engine.RegisterScene(name, () => {
				GameObject root = new GameObject(name);
				root.SetActive(false);
				Blanks.Add(root, "ContentTextureManager");
				root.SetActive(true);
			});
		}
	}

	const string Notes = "CDEFGAB";

	/// A key of a piano mode: its sprite, collider and note; it lights while a touch is on it.
	static GameObject PianoKey(GameObject mode, int i, MagicPianoGameController game)
	{
		GameObject go = Blanks.Child(mode, "Key" + Notes[i]);
		go.transform.localPosition = new Vector3(-1.2f + 0.4f * i, -0.7f, 0f);
		go.AddComponent<UISprite>();
		go.AddComponent<BoxCollider>().size = new Vector3(0.35f, 0.5f, 1f);
		MagicPianoButton key = go.AddComponent<MagicPianoButton>();
		key._camera = game._camera;
		key._carouselController = game._carouselController;
		key._spriteOn = "KeyOn";
		key._spriteOff = "KeyOff";
		key._soundName = "Piano" + Notes[i];
		return go;
	}

	/// Piano hero on the piano mode: a song button per song (with its toggle), and a lane per key:
	/// the key (its pitch), the receiver (a trigger with its glow) and the generator above it, whose
	/// notes fall onto the receiver; and the 3-2-1 countdown, whose tweens (off at start) hand on to
	/// each other.
	static void PianoHero(MagicPianoGameController game)
	{
		GameObject piano = game._pianoGame.gameObject;
		PianoHeroMusicController hero = piano.AddComponent<PianoHeroMusicController>();
		hero._songEndedSound = "Victory";
		hero._songButtons = new[] { "Twinkle", "Mary" }.Select((song, i) => {
			GameObject go = Blanks.Child(piano, "Song" + song);
			go.transform.localPosition = new Vector3(1.5f, 0.5f - 0.3f * i, 0f);
			go.AddComponent<UIToggle>();
			PianoHeroSongButton button = go.AddComponent<PianoHeroSongButton>();
			button._song = AssetLoader.Load<PianoHeroSong>("PianoHeroSong" + song);
			button._buttonSound = "Select";
			return button;
		}).ToArray();
		GameObject note = Engine.CreatePrefab("Note");
		note.tag = "PianoKey";
		note.AddComponent<UISprite>();
		note.AddComponent<BoxCollider>().size = new Vector3(0.15f, 0.15f, 1f);
		FallingNote falling = note.AddComponent<FallingNote>();
		falling._alphaAnimation = note.AddComponent<TweenAlpha>();
		falling._alphaAnimation.from = 0f;
		falling._scaleAnimation = note.AddComponent<TweenScale>();
		foreach (UITweener tween in new UITweener[] { falling._alphaAnimation, falling._scaleAnimation }) { tween.enabled = false; tween.duration = 0.2f; }
		hero._pianoButtons = Enumerable.Range(0, 7).Select(i => {
			PianoButtonStructure lane = Blanks.Child(piano, "Lane" + Notes[i]).AddComponent<PianoButtonStructure>();
			lane._pianoButton = game._pianoGame._buttons[i];
			lane._pianoButton.transform.SetParent(lane.transform);
			lane._pianoButton.AddComponent<PianoHeroKey>()._pitch = (PianoHeroNote.SongPitch)i;
			lane._noteReceiver = Blanks.Child(lane.gameObject, "receiver").AddComponent<NoteReceiver>();
			lane._noteReceiver.transform.localPosition = new Vector3(-1.2f + 0.4f * i, -0.35f, 0f);
			BoxCollider receiver = lane._noteReceiver.gameObject.AddComponent<BoxCollider>();
			receiver.size = new Vector3(0.3f, 0.2f, 1f);
			receiver.isTrigger = true;
			lane._noteReceiver._noteGlow = Blanks.Child(lane._noteReceiver.gameObject, "glow");
			lane._noteReceiver._noteGlow.AddComponent<UISprite>();
			lane._noteGenerator = Blanks.Child(lane.gameObject, "generator").AddComponent<NoteGenerator>();
			lane._noteGenerator.transform.localPosition = new Vector3(-1.2f + 0.4f * i, 0.6f, 0f);
			lane._noteGenerator._notePrefab = note;
			return lane;
		}).ToArray();
		Blanks.Fill(hero);
		CountDownAnimationController countdown = hero._countDownAnimationController;
		Replace(countdown, "_carouselController", game._carouselController);
		var ends = new (UITweener, EventDelegate.Callback)[] {
			(countdown._number3Scale, countdown.Number3ScaleEdned), (countdown._number3Alpha, countdown.Number3AlphaEdned),
			(countdown._number2Scale, countdown.Number2ScaleEdned), (countdown._number2Alpha, countdown.Number2AlphaEdned),
			(countdown._number1Scale, countdown.Number1ScaleEdned), (countdown._number1Alpha, countdown.Number1AlphaEdned) };
		foreach (var end in ends) end.Item1.onFinished.Add(new EventDelegate(end.Item2));
		foreach (UITweener tween in ends.Select(end => end.Item1).Concat(countdown._keyBallsAlphas)) { tween.enabled = false; tween.duration = 0.3f; }
	}

	static readonly int[] PuzzlePieces = { 3, 4, 6, 9 };

	static string PuzzleName(int i) { return "Puzzle0" + (i + 1); }

	/// A puzzle of the puzzles bundle, in base pixels: its board (with each piece's outline where it
	/// goes), its pieces (each where it belongs on the board, with its collider, sprite and clips),
	/// the spots the pieces start from and the finished picture's panel.
	static GameObject Puzzle(string name, int pieces)
	{
		GameObject prefab = Engine.CreatePrefab(name);
		PuzzleController puzzle = prefab.AddComponent<PuzzleController>();
		puzzle._board = Blanks.Child(prefab, "board");
		BoxCollider board = puzzle._board.AddComponent<BoxCollider>();
		board.size = new Vector3(900f, 600f, 1f);
		puzzle._imagePanel = Blanks.Child(prefab, "image").AddComponent<UIPanel>();
		puzzle._panel = Blanks.Child(prefab, "pieces").AddComponent<UIPanel>();
		int columns = pieces == 9 ? 3 : pieces / 2 + pieces % 2, rows = (pieces + columns - 1) / columns;
		float width = 900f / columns, height = 600f / rows;
		puzzle._pieces = new PuzzlePiece[pieces];
		puzzle._spawnPositions = new Transform[pieces];
		for (int i = 0; i < pieces; i++)
		{
			GameObject go = Blanks.Child(puzzle._panel.gameObject, "Piece" + (i + 1));
			go.transform.localPosition = new Vector3(-450f + width * (i % columns + 0.5f), 300f - height * (i / columns + 0.5f), 0f);
			PuzzlePiece piece = puzzle._pieces[i] = go.AddComponent<PuzzlePiece>();
			piece._collider = go.AddComponent<BoxCollider>();
			piece._collider.size = new Vector3(width, height, 1f);
			piece._boardCollider = board;
			piece._sprite = go.AddComponent<UISprite>();
			piece._sprite.width = (int)width;
			piece._sprite.height = (int)height;
			go.AddComponent<Animation>();
			Clips(piece, 0.2f, "PopPiece", "PickPiece", "MismatchPiece");
			Blanks.Child(puzzle._board, "Place" + (i + 1)).transform.localPosition = go.transform.localPosition;
			puzzle._spawnPositions[i] = Blanks.Child(prefab, "spawn" + (i + 1)).transform;
			puzzle._spawnPositions[i].localPosition = new Vector3(i % 2 == 0 ? -1000f : 1000f, 400f - 800f * (i / 2) / Mathf.Max(1, (pieces - 1) / 2), 0f);
		}
		return prefab;
	}

	/// The scene's camera, which shows a unit above and below the centre.
	static void SceneCamera(Component c)
	{
		Camera camera = Blanks.Child(c.gameObject, "camera").AddComponent<Camera>();
		camera.tag = "MainCamera";
		camera.orthographicSize = 1f;
	}

	/// Clips of that length on the object's Animation, by name; the first is the one Play() plays.
	static void Clips(Component c, float length, params string[] names)
	{
		Animation animation = c.GetComponent<Animation>();
		foreach (string name in names) animation.AddClip(new AnimationClip { name = name, length = length }, name);
		animation.clip = animation.GetClip(names[0]);
	}

	/// The field holds that object (the scene's one camera, its one carousel...), in place of its blank.
	static void Replace(Component c, string field, Component with)
	{
		Component blank = (Component)Blanks.Get(c, field);
		if (blank != null && blank != with) Object.Destroy(blank.gameObject);
		Blanks.Set(c, field, with);
	}

	/// The fields' components are on the object itself (its button, sprite or collider), not blanks below it.
	static void OnSelf(Component c, params string[] fields)
	{
		foreach (string field in fields)
		{
			Component blank = (Component)Blanks.Get(c, field);
			Object.Destroy(blank.gameObject);
			Blanks.Set(c, field, c.gameObject.GetComponent(blank.GetType()) ?? c.gameObject.AddComponent(blank.GetType()));
		}
	}
}
