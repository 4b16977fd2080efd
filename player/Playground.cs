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
			"BookController._pagePrefab _bookCover: prefab DrawPageLoader", "BookController._drawings: 3");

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
			toy._shadow.name = c.name.Replace("toyList", "shadow");
			toy._shadow.transform.SetParent(c.transform.parent);
			toy._shadow.GetComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 1f);
		};
		Blanks.Setups["Shadow"] = c => Blanks.Add(Blanks.Child(c.gameObject, "sprite"), "UISprite");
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

	/// Clips of that length on the object's Animation, by name.
	static void Clips(Component c, float length, params string[] names)
	{
		Animation animation = c.GetComponent<Animation>();
		foreach (string name in names) animation.AddClip(new AnimationClip { name = name, length = length }, name);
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
