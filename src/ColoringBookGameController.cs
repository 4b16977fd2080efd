/*
 * Wires the coloring-book mini-game together. Page buttons drive the book controller, the book's
 * edge events enable and disable those buttons, and palette buttons and the mixer feed colors into
 * the pallet manager. Every drawing gets the pallet manager and reports back when colored, and the
 * book tells the wand and capture controllers which drawing is now active. Each enable resets the
 * book and the colored set, and disable logs how many distinct drawings were colored.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ColoringBookGameController : MiniGameBase
{
	#region "__Variables__"
	public BackButton _exitMinigameButton;
	public ColoringBookPageButton _forwardButton;
	public ColoringBookPageButton _backButton;
	
	public UIPanel _pagesPanel;
	
	public GameObject _PalletRoot;
	public MagicWandController _wandController;
	public GameObject _drawingRoot;
	public BookController _bookController;
	public ImageCaptureController _imageCaptureController;
	
	public PalletManager _palletManager;
	
	private bool _androidBackPressed = false;

	private HashSet< DrawingColorManager > _colored;
	#endregion
	
	private void SetupControlButtons()
	{
		_forwardButton.TouchNotification += FlipBookForwardPressed;
		_backButton.TouchNotification += FlipBookBackwardsPressed;
		_exitMinigameButton.TouchNotification += ExitMinigame;
		
		// All four book events are subscribed here; the book fires any of them only when all four
		// have a subscriber.
		_bookController.ReachedBeginingOfBook += _backButton.DisableButton;
		_bookController.LeftBeginingOfBook += _backButton.EnableButton;
		_bookController.ReachedEndOfBook += _forwardButton.DisableButton;
		_bookController.LeftEndOfBook += _forwardButton.EnableButton;
	}
	
	private void ExitMinigame()
	{	
		if( AudioManager.Instance != null ) 
		{
			AudioManager.Instance.Play( "Back", false );
		}
		
		AnalyticsManager.Instance.LogFlurryEndTimedEvent( "Abriu Brincadeira: ColoringBook" );
		SceneManager.Instance.LoadScene( SceneData.SceneCategory.Playground, true, "" );
	}
	
	private void ResetMinigame()
	{
		// reset our pallet
		_palletManager.CurrentColor = Color.white;
	}
	
	void Awake()
	{
		base.Awake();
		_colored = new HashSet<DrawingColorManager>();
	}

	void Start()
	{
		SetupControlButtons();
		
		// setup our colors
		ColorMixerController colorMixer = _PalletRoot.GetComponentInChildren< ColorMixerController >();
		colorMixer.ColorChanged += _palletManager.ColorChanged;
		
		ColorButtonController[] colorButtons = _PalletRoot.GetComponentsInChildren< ColorButtonController >(true);
		foreach( ColorButtonController cButtom in colorButtons )
		{
			cButtom.ColorChanged += _palletManager.ColorChanged;
			cButtom.ColorChanged += colorMixer.NewColorClicked;
		}
		
		// select the first color in the list
		_palletManager.ColorChanged( colorButtons[0].ButtonColor );
		colorButtons[0].GetComponent< UIToggle >().value = true;
		
		// setup our hook to the bookcontroller
		{
			DrawingColorManager[] drawings = _drawingRoot.GetComponentsInChildren< DrawingColorManager >(true);
			
			foreach( DrawingColorManager drawing in drawings )
			{
				drawing.SetPalletManager( _palletManager );
				drawing.ImagePanel = _pagesPanel;
				drawing.OnColored = Colored;
			}
			
			// setup our hook to the book
			_bookController.DrawingColorManagerChanged += _wandController.ColorPickerChanged;
			_bookController.DrawingColorManagerChanged += _imageCaptureController.DrawingColorManagerChanged;
		}
	}
	
	// control button callbacks
	private void FlipBookForwardPressed()
	{
		_bookController.FlipPageForward();
	}
	
	private void FlipBookBackwardsPressed()
	{
		_bookController.FlipPageBackwards();
	}

	void OnEnable()
	{
		base.OnEnable();
		_colored.Clear();

		// Unity calls OnEnable before Start, so on the first enable the book is reset before Start
		// hooks its events; the book delays its first forward flip by one second.
		_bookController.ResetBook();
		_androidBackPressed = false;
	}

	void OnDisable ()
	{
		int coloredCount = _colored.Count;
		LogPlayed( coloredCount.ToString() );
	}

	// Update is called once per frame
	void Update () {
		// Reacts to Escape on every platform; the flag blocks repeated exits until the next enable
		// resets it.
		if( Input.GetKeyUp( KeyCode.Escape) && ! _androidBackPressed )
		{
			_androidBackPressed = true;
			ExitMinigame();
		}
	}

	private void Colored(DrawingColorManager drawing)
	{
		// The set keeps each drawing once, so the logged level is the count of distinct colored
		// drawings, not of coloring actions.
		if(!_colored.Contains(drawing))
		{
			_colored.Add(drawing);

			int coloredCount = _colored.Count;
			LogLevelChanged( coloredCount.ToString() );
		}
	}
}
