/*
 * Runs a pairs memory game as a per-frame state machine. Dealing animates the playable cards in,
 * then Playing waits for two flipped cards reported through the card callbacks. A match continues
 * play or, once every card is face up, starts a five-second victory; a mismatch waits in
 * MatchingCards for both cards' animations. Victory or a level button leads to PickingUpCards,
 * which applies a level change and returns to DealCards. The level controller chooses how many
 * cards play and where they sit, and scene activation decides between first-time setup and reset.
 */
using UnityEngine;
using System;
using Syvelix.BravaVo;
using Syvelix.Localization;

public class MemoryGameController : MiniGameBase, ILanguageChangeListener, Syvelix.BravaVo.ISceneLifeCycleListener
{
	public enum GameState
	{
		DealCards,
		DealingCards,
		PickingUpCards,
		Playing,
		MatchingCards,
		PlayingVictory,
		None
	}

	public const int NUMBER_OF_CARDS = 40;
	private const string _memoryIntroSound = "MemoryIntro";

	private GameState _state = GameState.None;
	public Sprite[] _sprites;
	private MemoryCard[] _cardList = new MemoryCard[NUMBER_OF_CARDS];
	private MemoryCard[] _cardsFlipped = new MemoryCard[2];
	private MemoryCard[] _playableCards;
	private int _cardsTouched;
	private int _numberOfLevelCompleted;
    private float _currentTime;
	public VictoryAnimationManager _victoryAnimation;
	public MemoryCard _prefabCard;
	public BackButton _backButton;
	public MemoryGameLevelController _levelController;
	public UILabel _title;
	private bool _androidBackPressed;
	private int _finishedLevels;
	/// <summary>
	/// Static, so it outlives this object; it tells Activated whether the cards and buttons already
	/// exist, and Destroyed clears it.
	/// </summary>
	private static bool _awaked;

	void ILanguageChangeListener.LanguageChanged()
	{
		SetLocalizedTexts();
	}

	protected new void Awake()
	{
		base.Awake();

		_finishedLevels = 0;

		SceneManager.RegisterLifeCycleListener(gameObject, this);
	}

	void OnEnable()
	{
		base.OnEnable();

		// Toca musica memory game
		if (AudioManager.Instance != null)
		{
			AudioManager.Instance.Play(_memoryIntroSound, false);
		}
	}

	void OnDisable()
	{
		LogPlayed(_finishedLevels.ToString());

		if (AudioManager.Instance != null)
		{
			AudioManager.Instance.Stop(_memoryIntroSound);
		}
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
		switch (_state)
		{
		case GameState.DealCards:
			DealCards();
			break;

		case GameState.DealingCards:
			DealingCards();
			break;

		case GameState.Playing:
			Playing();
			break;

		case GameState.MatchingCards:
			MatchingCards();
			break;

		case GameState.PickingUpCards:
			PickingUpCards();
			break;

		case GameState.PlayingVictory:
			PlayingVictory();
			break;

		default:
			break;
		}

		if (Application.platform == RuntimePlatform.Android)
		{
			// The flag blocks repeated back presses until the next Activated clears it.
			if (Input.GetKeyUp (KeyCode.Escape) && !_androidBackPressed)
			{
				_androidBackPressed = true;
				GoToPlaygroundHandler();
			}
		}
	}

	public void Activated (bool reuse, string lastSceneName)
	{
		// The first activation creates the 40 cards and wires their callbacks; later ones only
		// reset the existing cards, because SetupCards instantiates a new set on each call.
		if (!_awaked)
		{
			InitializeGame();
		}
		else
		{
			ResetGame();
		}

		_androidBackPressed = false;
	}

	public void Desactived ()
	{
	}

	public void Destroyed ()
	{
		_awaked = false;
	}

	private bool CanFlipCardHandler()
	{
		// Each card checks this before flipping, so at most two touches count until
		// ClearCardsPressed resets the counter.
		return _cardsTouched < 2;
	}

	private void TouchNotificationHandler()
	{
		_cardsTouched++;
	}

	private void FlipNotificationHandler(MemoryCard card)
	{
		// Fills the first empty slot; a third report while both slots are set is ignored.
		if (!FirstCardPressed())
		{
			_cardsFlipped[0] = card;
		}
		else if (!SecondCardPressed())
		{
			_cardsFlipped[1] = card;
		}
	}

	private void GoToPlaygroundHandler()
	{
		if (AudioManager.Instance != null)
		{
			AudioManager.Instance.Play("Back", false);
		}

		AnalyticsManager.Instance.LogFlurryEndTimedEvent("Abriu Brincadeira: MemoryGame");
		SceneManager.Instance.LoadScene(SceneData.SceneCategory.Playground, true, string.Empty);
	}

	private void SetupButtons()
	{
		_backButton.TouchNotification += GoToPlaygroundHandler;
		_levelController = _levelController.GetComponent<MemoryGameLevelController>();
		_levelController.ActionExecutedNotification = ChangeLevel;
		// The saved card count defaults to 4 when none is stored.
		_levelController.Setup(PlayerPrefs.GetInt("NumberOfPlayableCards", 4));
	}
	
	private void SetupCards()
	{
		for (int i = 0; i < NUMBER_OF_CARDS; i++)
		{
			GameObject cardObject = UnityEngine.Object.Instantiate(_prefabCard.gameObject) as GameObject;
			cardObject.transform.parent = this.transform;
			_cardList[i] = cardObject.GetComponent<MemoryCard>();
			_cardList[i].CanFlipCard = CanFlipCardHandler;
			_cardList[i].TouchNotification = TouchNotificationHandler;
			_cardList[i].FlipNotification = FlipNotificationHandler;
			// Cards 2k and 2k+1 get sprite k, so the 40 cards form 20 pairs and _sprites needs at
			// least 20 entries.
			_cardList[i].SetSprite(i / 2, _sprites[i / 2]);
            // x and z are scaled, and y is set to minus the base height times the minigame scale,
            // so every new card starts at the same height.
            cardObject.transform.position = new Vector3(cardObject.transform.position.x * ScreenUtils.MINIGAME_SCALE,
                                                        -ScreenUtils.Instance.BaseHeight * ScreenUtils.MINIGAME_SCALE,
                                                        cardObject.transform.position.z * ScreenUtils.MINIGAME_SCALE);
			cardObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
	}

	public void InitializeGame()
	{
		_awaked = true;
		if (LocationProvider.Instance != null)
		{
			SetLocalizedTexts();
			LocationProvider.Instance.RegisterLanguageChangeListener(this);
		}
		SetupButtons();
		SetupCards();
		_state = GameState.DealCards;
	}

	private void SetLocalizedTexts()
	{
		_title.text = LocationProvider.Instance.GetString("MemoryTitleKey");
	}

	public void ResetGame()
	{
		foreach (MemoryCard card in _cardList)
		{
			card.Reset();
		}
		_state = GameState.DealCards;
	}

	private void DealCards()
	{
		// The returned array holds exactly NumberOfPlayableCards cards, already scaled and given
		// in-game positions.
		_playableCards = _levelController.SetupCardsPlayMode(_cardList);
		for (int i = 0; i < _levelController.NumberOfPlayableCards; i++)
		{
			_playableCards[i].StartAnimation(MemoryCardAnimator.AnimatorState.EnteringInGame);
		}
		_state = GameState.DealingCards;

		// Toca som ao trocar nivel
		if (AudioManager.Instance != null)
		{
			AudioManager.Instance.Play("Handing", false);
		}
	}

	private void DealingCards()
	{
		bool anyCardTurning = false;
		for (int i = 0; i < _levelController.NumberOfPlayableCards; i++)
		{
			// The OR keeps the state in DealingCards while any single card is still animating.
			anyCardTurning |= _playableCards[i].ExecutingEnterInGameAnimation();
		}
		if (!anyCardTurning)
		{
			_state = GameState.Playing;
			_levelController.EnableActions();
			// Clearing here drops any touches made during the deal.
			ClearCardsPressed();
		}
	}

	private void Playing()
	{
		if (FirstCardPressed() && SecondCardPressed())
		{
			if (_cardsFlipped[0].IsEqualTo(_cardsFlipped[1]))
			{
				ClearCardsPressed();
				if (GameFinished())
				{
                    // Stores the level below the one just won, so a win at 8 saves 6; Setup reads
                    // this at the next initialization.
                    PlayerPrefs.SetInt("NumberOfPlayableCards", _levelController.PreviousLevel());
                    PlayerPrefs.Save();

					// Toca som vitoria
					if (AudioManager.Instance != null)
					{
						AudioManager.Instance.Play("Victory", false);
					}

	                _currentTime = 0.0f;
					_finishedLevels++;
					LogLevelChanged(_finishedLevels.ToString());
					_state = GameState.PlayingVictory;
					_victoryAnimation.PlayBGAnimation();
				}
				else
				{
					// Toca som certo
					if (AudioManager.Instance != null)
					{
						AudioManager.Instance.Play("Right", false);
					}

					_state = GameState.Playing;
				}
			}
			else
			{
				_cardsFlipped[0].StartAnimation(MemoryCardAnimator.AnimatorState.Mismatching);
				_cardsFlipped[1].StartAnimation(MemoryCardAnimator.AnimatorState.Mismatching);
				_state = GameState.MatchingCards;
			}
		}
	}

	private void MatchingCards()
	{
		if (!_cardsFlipped[0].ExecutingMismatchingAnimation() && !_cardsFlipped[1].ExecutingMismatchingAnimation())
		{
			ClearCardsPressed();
			_state = GameState.Playing;
		}
	}

	private void PickingUpCards()
	{
		if (AllCardsPickedUp())
	    {
			// An explicit button choice takes priority; without one, the counter goes 0 to 1 after
			// the first finished round and to 2 after the second, which resets it and raises the
			// level. IncreaseLevel at 20 keeps 20.
			if (_levelController.DecrementingLevel())
			{
				_numberOfLevelCompleted = 0;
	            _levelController.DecreaseLevel();
	        }
	        else if (_levelController.IncrementingLevel())
			{
				_numberOfLevelCompleted = 0;
				_levelController.IncreaseLevel();
			}
			else
			{
				_numberOfLevelCompleted++;
				if (_numberOfLevelCompleted >= 2)
				{
					_numberOfLevelCompleted = 0;
					_levelController.IncreaseLevel();
				}
			}
			
	        _state = GameState.DealCards;
	    }
	}

	private void PlayingVictory()
    {
        // The timer was zeroed when victory began, so picking up starts about five seconds later.
        if (_currentTime >= 5.0f)
	    {
			StartPickingUpCards();
	    }
	    else
	    {
	        _currentTime += Time.deltaTime;
	    }
    }

	private bool GameFinished()
	{
		bool gameFinished = true;
		foreach (MemoryCard card in _playableCards)
		{
			// True only when every playable card is face up; _playableCards holds just this
			// level's cards.
			gameFinished &= (card.State == MemoryCard.CardState.FaceUp);
		}
		return gameFinished;
	}

	private bool AllCardsPickedUp()
	{
		bool finished = true;
		foreach (MemoryCard card in _playableCards)
		{
			finished &= (card.State == MemoryCard.CardState.None);
		}
		return finished;
	}

	private void ChangeLevel()
	{
		// Level buttons take effect only during Playing; otherwise the pending action is cleared
		// so it is not applied later.
		if (_state == GameState.Playing)
		{
			StartPickingUpCards();
		}
		else
		{
			_levelController.ClearAction();
		}
	}

	private void StartPickingUpCards()
	{
		_state = GameState.PickingUpCards;
		// Disabling here is what makes DecrementingLevel and IncrementingLevel report the chosen
		// action inside PickingUpCards.
		_levelController.DisableActions();

		// Toca som ao trocar nivel
		if (AudioManager.Instance != null)
		{
			AudioManager.Instance.Play("Withdraw", false);
		}

		for (int i = 0; i < _levelController.NumberOfPlayableCards; i++)
		{
			_playableCards[i].StartAnimation(MemoryCardAnimator.AnimatorState.PickingUp);
		}
	}

	private void ClearCardsPressed()
	{
		_cardsTouched = 0;
		_cardsFlipped[0] = null;
		_cardsFlipped[1] = null;
	}

	private bool FirstCardPressed()
	{
		return _cardsFlipped[0] != null;
	}

	private bool SecondCardPressed()
	{
		return _cardsFlipped[1] != null;
	}
}
