/*
 * Scene controller for the piano mini-game, with one MagicPianoGameModeController per mode.
 * CarouselController.PerformModeChange calls this class's PerformModeChange, which activates the
 * chosen mode object and recolours the camera background. Activated wires the handlers and then
 * rotates the carousel to the static _initialMode. SetInitialPianoMode can set that mode from
 * elsewhere, and OnDisable resets it to PIANO. Mode-button clicks and finished piano songs
 * increase a counter that is logged through LogLevelChanged and LogPlayed.
 */
#region imports
using UnityEngine;
using Syvelix.BravaVo;
#endregion

public class MagicPianoGameController : MiniGameBase, ISceneLifeCycleListener
{

	#region enums
	/// <summary>
	/// The carousel angles come from CarouselController's dictionary, not from this enum's order.
	/// </summary>
	public enum MagicPianoMode
	{
		ANIMALS,
		COLORS,
		LEAVES,
		NUMBERS,
		PIANO,
		STARS
	}
	#endregion

	#region editor defined
	public Camera _camera;
	public CarouselController _carouselController;
	
	public MagicPianoGameModeController _animalsGame;
	public MagicPianoGameModeController _colorsGame;
	public MagicPianoGameModeController _leavesGame;
	public MagicPianoGameModeController _numbersGame;
	public MagicPianoGameModeController _pianoGame;
	public MagicPianoGameModeController _starsGame;

	public BackButton _backButton;
	#endregion

	#region fields
	private bool _androidBackPressed;

	/// <summary>
	/// Static, so it can be set before this scene is activated.
	/// </summary>
	private static MagicPianoMode _initialMode = MagicPianoMode.PIANO;

	private MagicPianoGameModeController _currentGame;
	private int _pianoInteractionCounter;

	private Color _blue = new Color(0.15f, 0.66f, 0.88f, 1f);
	private Color _green = new Color(0.22f, 0.7f, 0.29f, 1f);
	private Color _orange = new Color(0.98f, 0.69f, 0.25f, 1f);
	private Color _purple = new Color(0.57f, 0.15f, 0.56f, 1f);
	private Color _red = new Color(0.92f, 0.1f, 0.14f, 1f);
	#endregion

	#region Lifecycle Methods

	private void Awake ()
	{

		base.Awake ();
		SceneManager.RegisterLifeCycleListener(this.gameObject, this);
	}

	void OnEnable ()
	{
		base.OnEnable ();
		// The interaction count covers one visit; OnDisable logs it.
		this._pianoInteractionCounter = 0;
	}

	void OnDisable ()
	{
		LogPlayed (this._pianoInteractionCounter.ToString());
		//if the game is ended, for any reason, put back the initial mode to piano mode
		_initialMode = MagicPianoMode.PIANO;
	}
	
	private void Update ()
	{
		// Android back button
		if (Application.platform == RuntimePlatform.Android &&
			Input.GetKeyUp (KeyCode.Escape) &&
			this._androidBackPressed == false)
		{
			// Prevents repeated Escape presses from loading the scene more than once;
			// InitializeGame clears the flag.
			this._androidBackPressed = true;
			this.GoToPlaygroundHandler ();
		}
	}
	#endregion
	
	#region ISceneLifeCycleListener implementation
	public void Activated (bool reuse, string lastSceneName)
	{
		this.InitializeGame ();

		// Runs after InitializeGame, so the carousel's snap already reaches PerformModeChange when
		// it reports the mode.
		this._carouselController.SetMode(_initialMode);
	}
	
	public void Desactived ()
	{
		// nothing to do
	}

	public void Destroyed ()
	{
		// nothing to do
	}
	#endregion

	public void InitializeGame ()
	{
		// Handlers are removed before being added, so reusing the scene keeps one subscription.
		this._carouselController.PerformModeChange -= PerformModeChange;
		this._carouselController.PerformModeChange += PerformModeChange;
		// PerformModeChange assumes this object is the mode currently shown, so it points back at
		// the piano on every activation.
		this._currentGame = this._pianoGame;

		this.SetupButtons ();
	
		this._androidBackPressed = false;
	}

	private void SetupButtons()
	{	
		this._backButton.TouchNotification -= GoToPlaygroundHandler;
		this._backButton.TouchNotification += GoToPlaygroundHandler;

		// Plain assignment replaces any earlier handler, so repeated activations don't stack
		// calls.
		this._animalsGame.ButtonClicked = this.NotifyPianoInteraction;
		this._colorsGame.ButtonClicked = this.NotifyPianoInteraction;
		this._leavesGame.ButtonClicked = this.NotifyPianoInteraction;
		this._numbersGame.ButtonClicked = this.NotifyPianoInteraction;
		this._starsGame.ButtonClicked = this.NotifyPianoInteraction;

		var pianoHeroMusicController = this._pianoGame.GetComponent<PianoHeroMusicController> ();
		// In piano mode an interaction is counted when a song finishes rather than per key.
		pianoHeroMusicController.Finished = this.NotifyPianoInteraction;
	}

	private void NotifyPianoInteraction()
	{
		this._pianoInteractionCounter++;
		this.LogLevelChanged (this._pianoInteractionCounter.ToString ());
	}



	private void GoToPlaygroundHandler ()
	{
		if (AudioManager.Instance != null)
		{
			AudioManager.Instance.Play("Back");
		}

		AnalyticsManager.Instance.LogFlurryEndTimedEvent("Abriu Brincadeira: MagicPianoGame");
		SceneManager.Instance.LoadScene (SceneData.SceneCategory.Playground);
	}

	#region logic
	private void PerformModeChange(MagicPianoMode magicPianoMode)
	{
		// Falls back to the piano game if no case matches.
		var futureGame = this._pianoGame;

		switch (magicPianoMode) 
		{
		case MagicPianoMode.ANIMALS:
			futureGame = this._animalsGame;
			this._camera.backgroundColor = this._green;
			break;
		case MagicPianoMode.COLORS:
			futureGame = this._colorsGame;
			this._camera.backgroundColor = this._purple;
			break;
		case MagicPianoMode.LEAVES:
			futureGame = this._leavesGame;
			this._camera.backgroundColor = this._orange;
			break;
		case MagicPianoMode.NUMBERS:
			futureGame = this._numbersGame;
			this._camera.backgroundColor = Color.white;
			break;
		case MagicPianoMode.PIANO:
			futureGame = this._pianoGame;
			this._camera.backgroundColor = this._red;
			break;
		case MagicPianoMode.STARS:
			futureGame = this._starsGame;
			this._camera.backgroundColor = this._blue;
			break;
		}

		// Choosing the mode already shown changes only the background colour. Otherwise the new
		// mode is shown before the old one is hidden.
		if(this._currentGame != futureGame)
		{
			futureGame.gameObject.ForceSetActive(true);
			this._currentGame.gameObject.ForceSetActive(false);
			this._currentGame = futureGame;
		}
	}

	/// <summary>
	/// Only the next Activated uses this value; OnDisable resets it to PIANO.
	/// </summary>
	public static void SetInitialPianoMode(MagicPianoMode mode)
	{
		_initialMode = mode;
	}

	#endregion



}
