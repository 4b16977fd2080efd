/*
 * Runs the animals mini-game: a scrolling list of animal cards plus one pop-up card that slides in
 * to show a selected animal. Setup runs once, through the Activated scene callback. It hooks the
 * back button, each list card's ShowRealCard callback and the spawned pop-up's progress callbacks.
 * Picking a card counts the selection and asks the pop-up to start showing. The pop-up's show and
 * hide progress drives a darkening fade panel, and the selection count is reset on enable and
 * logged on disable.
 */
using UnityEngine;
using System;
using Syvelix.BravaVo;

public class AnimalsGameController : MiniGameBase, ILanguageChangeListener, ISceneLifeCycleListener
{
	#	region "Constant Variables"

	#	endregion

	#	region "Public Variables"
	public BackButton _backButton;
	public RealAnimalCard _prefabRealCard;

	public GameObject _listParent;
	public GameObject _fade;
	public AnimalCard[] _cardList;
	public UILabel _title;
	#	endregion

	#	region "Private Variables"
	private RealAnimalCard _realAnimalCard;
	private bool _androidBackPressed = false;
	/// <summary>
	/// Static, so it outlives this instance and keeps InitializeGame from running again when the
	/// scene is activated again; Destroyed clears it.
	/// </summary>
	static private bool _awaked = false;

	private int _cardsSelected;
	#	endregion

	#	region "Unity"

	# region "ILanguageChangeListener"
	void ILanguageChangeListener.LanguageChanged()
	{
		SetLocalizedTexts();
	}
	#endregion

	void Awake()
	{
		base.Awake();
		SceneManager.RegisterLifeCycleListener(this.gameObject, this); 
	}


	void OnEnable()
	{
		base.OnEnable();

		_cardsSelected = 0;
	}

	void OnDisable ()
	{
		LogPlayed( _cardsSelected.ToString() );
	}

	void OnDestroy()
	{
		if( LocationProvider.Instance != null )
		{
			LocationProvider.Instance.UnregisterLanguageChangeListener( this );
		}
	}

	void Update () 
	{
		// Only on Android; the flag stops repeated Escape releases from loading the playground
		// more than once until Activated clears it.
		if( Application.platform == RuntimePlatform.Android && Input.GetKeyUp( KeyCode.Escape) && ! _androidBackPressed )
		{
			_androidBackPressed = true;
			GoToPlaygroundHandler();
		}
	}

	#	endregion

	/* ILifeCycle */
	#	region "ILifeCycle"
	
	public void Activated( bool reuse, string lastSceneName )
	{
		if( _awaked == false )
		{
			InitializeGame();
		}

		_androidBackPressed = false;
	}
	
	public void Desactived( )
	{
	}
	
	public void Destroyed( )
	{
		_awaked = false;
	}
	#	endregion

	#	region "Interface Actions"
	private void GoToPlaygroundHandler()
	{
		if( AudioManager.Instance != null ) 
		{
			AudioManager.Instance.Play( "Back", false );
		}
		
		AnalyticsManager.Instance.LogFlurryEndTimedEvent( "Abriu Brincadeira: AnimalsGame" );
		SceneManager.Instance.LoadScene( SceneData.SceneCategory.Playground, true, "" );
	}

	private void ShowingRealCardUpdateHandler( float percent )
	{
		ActiveFade( true );
		// Maps show progress onto 0 to 0.4 alpha; at percent 0.5 the fade sits at 0.2.
		_fade.GetComponent<UIPanel>().alpha = Mathf.Lerp( 0.0f, 0.4f, percent );
	}
	private void HidingRealCardUpdateHandler( float percent )
	{
		// Alpha is lowered before ActiveFade runs, so the panel is switched off only on the frame
		// that brings alpha back to exactly 0.
		_fade.GetComponent<UIPanel>().alpha = Mathf.Lerp( 0.4f, 0.0f, percent );
		ActiveFade( false );
	}
	#	endregion

	#	region "Setup"
	private void SetupListParent()
	{
		_listParent.GetComponent<UIScrollView>().ResetPosition();
	}

	private void SetupButtons()
	{
		_backButton.TouchNotification += new System.Action( GoToPlaygroundHandler );
	}

	private void SetupDrawCard()
	{
		foreach( AnimalCard animalCard in _cardList )
		{
			animalCard.ShowRealCard = ShowRealCardHandler;
		}
	}

	private void SetupRealCard()
	{
		var newRealCard = GameObject.Instantiate( _prefabRealCard.gameObject ) as GameObject;
		
		newRealCard.transform.parent = this.transform;
		newRealCard.transform.localScale  = new Vector3( 1.0f, 1.0f, 1.0f);

		_realAnimalCard = newRealCard.GetComponent<RealAnimalCard>();
		_realAnimalCard.ShowingUpdate = ShowingRealCardUpdateHandler;
		_realAnimalCard.HidingUpdate = HidingRealCardUpdateHandler;

		// set the position to a little bit above the border of the screen
		newRealCard.transform.position = 
			new Vector3 ( newRealCard.transform.position.x * ScreenUtils.MINIGAME_SCALE, -ScreenUtils.Instance.BaseHeight * ScreenUtils.MINIGAME_SCALE, newRealCard.transform.position.z * ScreenUtils.MINIGAME_SCALE );

		// Stored so the pop-up slides back to this spot below the screen when it hides.
		_realAnimalCard.OriginPosition = newRealCard.transform.position;
	}
	#	endregion

	public void InitializeGame()
	{
		_awaked = true;

		if( LocationProvider.Instance != null )
		{
			SetLocalizedTexts();
			LocationProvider.Instance.RegisterLanguageChangeListener( this );
		}

		_fade.SetActive( false );

		SetupListParent();
		SetupButtons();
		SetupDrawCard();
		SetupRealCard();
	}

	#	region "Private Methods"
	private void SetLocalizedTexts() 
	{
		_title.text = LocationProvider.Instance.GetString( "AnimalsTitleKey" );
	}
	
	private void ShowRealCardHandler( AnimalCard animalCard )
	{
		_cardsSelected++;
		// Counted and logged even when the pop-up is busy and refuses the new state.
		LogLevelChanged( _cardsSelected.ToString() );

		if( _realAnimalCard.ChangeState( RealAnimalCard.AnimatorState.Showing ) )
		{
			if( AudioManager.Instance != null ) 
			{
				AudioManager.Instance.Play( "Select", false );
			}

			_realAnimalCard.Setup( animalCard.GetAnimalAssets() );
			// Runs only when the pop-up accepted the show request.
			animalCard.IncrementCurrentIdx();
		}
	}

	private void ActiveFade( bool active )
	{
		// Toggles only while fully transparent. This lets showing turn the panel on at its first
		// frame and keeps hiding from turning it off mid-fade.
		if( _fade.GetComponent<UIPanel>().alpha == 0.0f )
		{
			_fade.SetActive( active );
		}
	}
	
	#	endregion
}
