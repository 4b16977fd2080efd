/*
 * Runs the shadow-matching minigame as a per-frame state machine. Update dispatches on _state to
 * staged steps: fade in the level's toys, wait for their enter animations to end, bring in the
 * first shadows, wait again, then sit in Playing while toys report back through callbacks. Each
 * Toy's save and mismatch callbacks are wired to handlers here, which ask the level controller
 * whether to reveal another shadow or start the victory phase. Victory lasts five seconds, raises
 * the level, and loops back to showing toys. Scene activation picks first-time setup or a reset
 * through the static _awaked flag.
 */
using UnityEngine;
using Syvelix.BravaVo;

public class ShadowsGameController : MiniGameBase, ISceneLifeCycleListener {
	public enum GameState {
		ShowAllToys,
		ShowingAllToys,
		ShowInitialShadows,
		ShowingInitialShadows,
		Playing,
		PlayingVictory,
		None
	}

	/// <summary>
	/// Starts at None, so Update does nothing until Activated sets ShowAllToys through
	/// InitializeGame or ResetGame.
	/// </summary>
	private GameState _state = GameState.None;
	public BackButton _backButton;

	public ShadowsGameLevelController _levelController;
	public Toy[] _toyList;

	/// <summary>
	/// Stops repeated Escape releases from loading the playground more than once; cleared on each
	/// Activated.
	/// </summary>
	private bool _androidBackPressed;

	/// <summary>
	/// Static, so it outlives any single instance. InitializeGame sets it and Destroyed clears it,
	/// so the back button is subscribed once per scene lifetime rather than again on every
	/// activation.
	/// </summary>
	private static bool _awaked;
	/// <summary>
	/// Seconds spent in the victory phase; zeroed before entering PlayingVictory so that its first
	/// frame plays the effects and raises the level.
	/// </summary>
	private float _currentTime;
	/// <summary>
	/// Rounds completed in this session, logged as the played value when the object is disabled.
	/// </summary>
	private int _finishedLevels;
	private const string _shadowsIntroSound = "MatchShadowsIntro";

	public VictoryAnimationManager _victoryAnimation;

	void Awake() {
		_finishedLevels = 0;
		base.Awake ();
		SceneManager.RegisterLifeCycleListener(gameObject, this);
	}

	protected void OnEnable() {
		base.OnEnable ();
		if(AudioManager.Instance != null) {
			AudioManager.Instance.Play(_shadowsIntroSound);	
		}
	}
	
	protected void OnDisable() {
		LogPlayed (_finishedLevels.ToString ());
		if(AudioManager.Instance != null) {
			AudioManager.Instance.Stop(_shadowsIntroSound);	
		}
	}
	
	void Update() {
		// Playing and None have no case. During Playing nothing is polled, and progress comes only
		// from the Toy callbacks.
		switch(_state) {
		case GameState.ShowAllToys:
			ShowAllToys();
			break;
		case GameState.ShowingAllToys:
			ShowingAllToys();
			break;
		case GameState.ShowInitialShadows:
			ShowInitialShadows();
			break;
		case GameState.ShowingInitialShadows:
			ShowingInitialShadows();
			break;
		case GameState.PlayingVictory:
			PlayingVictory();
			break;
		}
		if (Application.platform == RuntimePlatform.Android) {
			if (Input.GetKeyUp (KeyCode.Escape) && !_androidBackPressed) {
				_androidBackPressed = true;
				GoToPlaygroundHandler ();
			}
		}
	}

	public void Activated(bool reuse, string lastSceneName) {
		// Later activations only reset toys and shadows, because rerunning InitializeGame would
		// add GoToPlaygroundHandler to the back button a second time.
		if(!_awaked) {
			InitializeGame();
		} else {
			ResetGame();
		}
		_androidBackPressed = false;
	}
	
	public void Desactived() { }
	
	public void Destroyed() {
		_awaked = false;
	}

	private void GoToPlaygroundHandler() {
		if(AudioManager.Instance != null) {
			AudioManager.Instance.Play("Back");	
		}
		AnalyticsManager.Instance.LogFlurryEndTimedEvent("Abriu Brincadeira: ShadowsGame");
		SceneManager.Instance.LoadScene(SceneData.SceneCategory.Playground, true, string.Empty);
	}

	/// <summary>
	/// Called by a toy after its save-in-chest animation ends. Each save either reveals the next
	/// queued shadow in the saved shadow's slot or, once every playable toy is saved, starts
	/// victory. Example with 3 toys and 1 shadow: the first save pops shadow 2 (popped goes 1→2),
	/// the second pops shadow 3 (2→3), and on the third 3&lt;3 fails and 3&gt;=3 passes, so victory
	/// begins.
	/// </summary>
	private void SaveInChestNotificationHandler(Toy toy) {
		_levelController.IncrementToysSaved();
		if(_levelController.HasNextShadow() == true) {
			_levelController.PopNextShadow(toy.Shadow);
		} else if(_levelController.AllToysSaved()) {
			_currentTime = 0f;
			++_finishedLevels;
			LogLevelChanged(_finishedLevels.ToString());
			_state = GameState.PlayingVictory;
		}
	}

	/// <summary>
	/// If the toy was released over another ready shadow, it plays the mismatch animation, which
	/// then chains into returning. Otherwise it goes straight back to its playable position.
	/// </summary>
	private void ShadowMismatchedNotificationHandler(Toy toy) {
		if(_levelController.ShadowMismatched(toy) == true) {
			toy.StartAnimation(ToyAnimator.AnimatorStateMismatching);
		} else {
			toy.StartAnimation(ToyAnimator.AnimatorStateReturningToOrigin);				
		}
	}

	private void SetupButtons() {
		_backButton.TouchNotification += GoToPlaygroundHandler;
	}

	private void SetupToysAndShadows() {
		foreach(Toy toy in _toyList) {
			toy.SaveInChestNotification = SaveInChestNotificationHandler;
			toy.ShadowMismatchedNotification = ShadowMismatchedNotificationHandler;
		}
	}

	public void InitializeGame() {
		_awaked = true;
		SetupButtons();
		SetupToysAndShadows();
		_state = GameState.ShowAllToys;
	}

	public void ResetGame() {
		foreach(Toy toy in _toyList) {
			toy.Reset();
			toy.Shadow.Reset();
		}
		_state = GameState.ShowAllToys;
	}

	/// <summary>
	/// Picks and places a fresh random set of toys for the current level and starts each one's
	/// fade-in, then moves on to polling.
	/// </summary>
	private void ShowAllToys() {
		_levelController.InitializePlayableToys(_toyList);
		for(int i = 0; i < _levelController.NumberOfPlayableToys; ++i) {
			_levelController.PlayableToys[i].StartAnimation(ToyAnimator.AnimatorStateEnteringInGame);
		}
		_state = GameState.ShowingAllToys;
	}

	/// <summary>
	/// Stays in this state while any playable toy still has its entering flag set; it advances only
	/// once all of them have finished.
	/// </summary>
	private void ShowingAllToys() {
		bool stillShowingToys = false;
		for(int i = 0; i < _levelController.NumberOfPlayableToys; ++i) {
			stillShowingToys = stillShowingToys || _levelController.PlayableToys[i].ExecutingEnterInGameAnimation();
		}
		if(stillShowingToys == false) {
			_state = GameState.ShowInitialShadows;
		}
	}
	
	/// <summary>
	/// Animates in only the first NumberOfPlayableShadows shadows. The rest are revealed one at a
	/// time by PopNextShadow as toys are saved.
	/// </summary>
	private void ShowInitialShadows() {
		Debug.Log("showing shadows");
		_levelController.InitializePlayableShadows();
		for(int i = 0; i < _levelController.NumberOfPlayableShadows; ++i) {
			_levelController.PlayableShadows[i].StartAnimation(ShadowAnimator.AnimatorState.EnteringInGame);
		}
		_state = GameState.ShowingInitialShadows;
	}
	
	private void ShowingInitialShadows() {
		bool stillShowingShadows = false;
		for(int i = 0; i < _levelController.NumberOfPlayableShadows; ++i) {
			stillShowingShadows = stillShowingShadows || _levelController.PlayableShadows[i].ExecutingEnterInGameAnimation();
		}
		if(stillShowingShadows == false) {
			_state = GameState.Playing;
		}
	}

	/// <summary>
	/// The frame where _currentTime is exactly 0 runs once: it plays the effects and raises the
	/// level. Later frames add deltaTime until 5 seconds have passed, then restart at ShowAllToys
	/// with the new level's counts.
	/// </summary>
	private void PlayingVictory() {
		if(_currentTime >= 5) {
			_state = GameState.ShowAllToys;
		} else {
			if(_currentTime == 0) {
				if (AudioManager.Instance != null) {
					AudioManager.Instance.Play("Victory");
					_victoryAnimation.PlayBGAnimation();
				}	
				_levelController.IncreaseLevel();
			}
			_currentTime += Time.deltaTime;
		}
	}
}
