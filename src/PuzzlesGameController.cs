/*
 * Runs the puzzles minigame: a hub of eight puzzle buttons and a game panel into which puzzle
 * prefabs from an asset bundle are loaded. A button click starts StartPuzzle, which fades the game
 * panel in and hides the hub. SetupPuzzle then shows the board frame, starts the ants,
 * instantiates the puzzle and hooks its completion callbacks. On completion the solved count rises
 * and the next free puzzle loads in place. Back and Escape both call BackAction, which goes to the
 * playground from the hub and back to the hub from a puzzle. _inputBlocker is shown during
 * transitions.
 */
using System;
using UnityEngine;
using Syvelix.BravaVo;
using Syvelix.BravaVo.UI;
using System.Collections;

public class PuzzlesGameController : MiniGameBase, ILanguageChangeListener, ISceneLifeCycleListener
{

	public BackButton _backButton;
	public GameObject _listParent;
	public UILabel _title;

	private bool _androidBackPressed = false;

	/// <summary>
	/// This flag is static, so it survives the scene being reused. InitializeGame runs on the first
	/// Activated, and runs again only after Destroyed clears the flag.
	/// </summary>
	static bool _awaked;

	[Serializable]
	public class PuzzleInfo
	{
		public string _name;
		public GameObject _board;
		public int _numberOfPieces;

		public string Name { get { return _name; } }
		public GameObject Board { get { return _board; } }
		public int NumberOfPieces { get { return _numberOfPieces; } }
	}

	public GameObject _board3Pieces;
	public GameObject _board4Pieces;
	public GameObject _board6Pieces;
	public GameObject _board9Pieces;

	public PuzzleInfo[] _puzzlesInfo;

	public UIPanel _puzzleGame;
	public UIPanel _puzzleHub;

	public PuzzlesButton[] _puzzleButtons;

	public GameObject _inputBlocker;

	public AntPoolController _antPoolController;

	GameObject _currentPuzzle;

	int _currentPuzzleIndex;
	int _solvedPuzzles;

	Action BackAction;

	public VictoryAnimationManager _victoryAnimation;

	void ILanguageChangeListener.LanguageChanged()
	{
		SetLocalizedTexts();
	}

	void Awake()
	{
		base.Awake ();
		
		SceneManager.RegisterLifeCycleListener(gameObject, this);

		// Button i opens _puzzlesInfo[i], so at least eight buttons must be assigned.
		_puzzleButtons[0].GoToMinigame = delegate { InitPuzzle(0); };
		_puzzleButtons[1].GoToMinigame = delegate { InitPuzzle(1); };
		_puzzleButtons[2].GoToMinigame = delegate { InitPuzzle(2); };
		_puzzleButtons[3].GoToMinigame = delegate { InitPuzzle(3); };
		_puzzleButtons[4].GoToMinigame = delegate { InitPuzzle(4); };
		_puzzleButtons[5].GoToMinigame = delegate { InitPuzzle(5); };
		_puzzleButtons[6].GoToMinigame = delegate { InitPuzzle(6); };
		_puzzleButtons[7].GoToMinigame = delegate { InitPuzzle(7); };

		_backButton.TouchNotification += GoBack;
	}

	new void OnEnable()
	{
		base.OnEnable();

		_solvedPuzzles = 0;
	}

	void OnDestroy()
	{
		if (LocationProvider.Instance != null)
		{
			LocationProvider.Instance.UnregisterLanguageChangeListener(this);
		}
	}

	void Update()
	{
		// Escape acts only when no window is stacked, input isn't blocked and Escape hasn't
		// already been handled. The handled flag is cleared in Activated and at the end of
		// ExitPuzzle.
		if (Input.GetKeyUp(KeyCode.Escape) && WindowsManager.Instance.GetStackSize() == 0 && !_androidBackPressed && !_inputBlocker.activeInHierarchy)
		{
			_androidBackPressed = true;
			GoBack();
		}
	}

	public void Activated(bool reuse, string lastSceneName)
	{
		if (!_awaked)
		{
			InitializeGame();
		}

		EnableInput();

		_board3Pieces.SetActive(false);
		_board4Pieces.SetActive(false);
		_board6Pieces.SetActive(false);
		_board9Pieces.SetActive(false);
		_puzzleGame.gameObject.SetActive(false);

		_antPoolController.Init();

		_androidBackPressed = false;
	}

	public void Desactived()
	{
	}

	public void Destroyed()
	{
		_awaked = false;
	}

	void OnDisable()
	{
		// Logs how many puzzles were solved since OnEnable reset the count.
		LogPlayed(this._solvedPuzzles.ToString());

		DestroyPuzzle();
	}

	void GoToPlaygroundHandler()
	{
		if (AudioManager.Instance != null)
		{
			AudioManager.Instance.Play("Back", false);
		}

		AnalyticsManager.Instance.LogFlurryEndTimedEvent("Abriu Brincadeira: PuzzlesGame");

		SceneManager.Instance.LoadScene(SceneData.SceneCategory.Playground, true, string.Empty);

	}

	void SetupListParent()
	{
		// Sets a clip region the size of the base resolution, centred on the panel.
		_listParent.GetComponent<UIPanel> ().baseClipRegion = new Vector4 (0, 0, ScreenUtils.Instance.BaseWidth, ScreenUtils.Instance.BaseHeight);
		_listParent.GetComponent<UIScrollView>().ResetPosition();
	}

	void SetupButtons()
	{
		BackAction = GoToPlaygroundHandler;
	}

	public void InitializeGame()
	{
		_awaked = true;

		if (LocationProvider.Instance != null)
		{
			SetLocalizedTexts();
			LocationProvider.Instance.RegisterLanguageChangeListener(this);
		}

		SetupListParent();
		SetupButtons();
	}

	void SetLocalizedTexts()
	{
		_title.text = LocationProvider.Instance.GetString("PuzzlesGameTitleKey");
	}

	void DisableInput()
	{
		_inputBlocker.SetActive(true);
	}

	void EnableInput()
	{
		_inputBlocker.SetActive(false);
	}

	IEnumerator StartPuzzle(int index)
	{
		DisableInput();

		BackAction = ReturnToHub;

		_puzzleGame.gameObject.SetActive(true);
		// The hub stays active until this fade-in has finished.
		yield return StartCoroutine(_puzzleGame.AlphaFade(0f, 1f, 1f));

		_puzzleHub.gameObject.SetActive(false);

		yield return StartCoroutine(SetupPuzzle(index));
	}

	IEnumerator SetupPuzzle(int index)
	{
		_puzzlesInfo[index].Board.SetActive(true);

		UIPanel puzzlePanel = _puzzlesInfo[index].Board.GetComponent<UIPanel>();
		yield return StartCoroutine(puzzlePanel.AlphaFade(0f, 1f, 1f));

		_antPoolController.StartSpawning(_puzzlesInfo[index].NumberOfPieces);

		// The prefab is looked up by the puzzle's name in the puzzles bundle. It must carry a
		// PuzzleController on its root.
		GameObject prefab = BundlesManager.Instance.PuzzlesResource.Bundle.LoadAsset(_puzzlesInfo[index].Name) as GameObject;

		if (AudioManager.Instance != null)
			AudioManager.Instance.Play("PiecePop", false);

		_currentPuzzle = GameObject.Instantiate(prefab) as GameObject;

		_currentPuzzle.transform.SetParentAndCopyTransform(_puzzleGame.transform);

		var puzzleController = _currentPuzzle.GetComponent<PuzzleController>();

		// This handler clears itself after its first run. Input stays blocked until the next
		// SetupPuzzle enables it again at its end.
		puzzleController.NotifyFadeBoard = 
		delegate 
		{
			DisableInput();
			_antPoolController.FadeOutAllAnts();
			_puzzlesInfo[index].Board.SetActive(false);
			puzzleController.NotifyFadeBoard = null;

			_solvedPuzzles++;
			this.LogLevelChanged(this._solvedPuzzles.ToString());
			_victoryAnimation.PlayBGAnimation();
		};

		puzzleController.NotifyEnd = 
		delegate
		{
			DestroyPuzzle();

			// Steps cyclically to the next button marked free. Example: from 2, with 3 and 4 not
			// free and 5 free, it picks 5. If the current puzzle is the only free one, the same
			// puzzle loads again.
			int idx = index;

			do
			{
				idx = (idx + 1) % _puzzleButtons.Length;
			} while (!_puzzleButtons[idx].Free);

			ReinitPuzzle(idx);
		};

		EnableInput();
	}

	public void ReinitPuzzle(int index)
	{
		_currentPuzzleIndex = index;
		// Skips StartPuzzle's panel fade, because the game panel is already shown.
		StartCoroutine(SetupPuzzle(index));
	}

	public void InitPuzzle(int index)
	{
		_currentPuzzleIndex = index;
		StartCoroutine(StartPuzzle(index));
	}

	public void DestroyPuzzle()
	{
		if (_currentPuzzle != null)
		{
			GameObject.Destroy(_currentPuzzle);
			_currentPuzzle = null;

			// Frees assets that are no longer referenced now that the puzzle instance is gone.
			Resources.UnloadUnusedAssets();
		}
	}

	public IEnumerator ExitPuzzle()
	{
		DisableInput();

		if (_currentPuzzle != null)
		{
			PuzzleController puzzleController = _currentPuzzle.GetComponent<PuzzleController>();
			// The pieces and the board frame fade in parallel and are not awaited. Only the game
			// panel's fade is waited on before teardown.
			StartCoroutine(puzzleController.FadeOutPieces());

			UIPanel puzzlePanel = _puzzlesInfo[_currentPuzzleIndex].Board.GetComponent<UIPanel>();
			StartCoroutine(puzzlePanel.AlphaFade(1f, 0f, 1f));
		}

		_antPoolController.FadeOutAllAnts();

		yield return StartCoroutine(_puzzleGame.AlphaFade(1f, 0f, 1f));

		_puzzleGame.gameObject.SetActive(false);

		DestroyPuzzle();

		BackAction = GoToPlaygroundHandler;

		_androidBackPressed = false;

		EnableInput();
	}

	public void ReturnToHub()
	{
		_puzzleHub.gameObject.SetActive(true);

		if (AudioManager.Instance != null)
		{
			AudioManager.Instance.Play("Back", false);
		}

		StartCoroutine(ExitPuzzle());
	}

	void GoBack()
	{
		Extensions.Fire(BackAction);
	}
}
