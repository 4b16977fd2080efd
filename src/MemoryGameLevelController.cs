/*
 * Picks the level, meaning how many cards are in play (4, 6, 8, 12, 16 or 20), and lays those
 * cards out. A button click records one pending increment or decrement and notifies the game. The
 * game reads that action once actions are disabled and applies it with IncreaseLevel or
 * DecreaseLevel. It then calls SetupCardsPlayMode, which picks random pairs, scales them to fit
 * and assigns grid positions. EnableActions clears the pending action for the next round.
 */
using UnityEngine;
using System;
using Syvelix.BravaVo;

public class MemoryGameLevelController : MonoBehaviour {

	public MemoryGameLevelButton _decLevelButton;
	public MemoryGameLevelButton _incLevelButton;
	public Action ActionExecutedNotification;
	private bool _enable;

	private enum ActionExecuted
	{
		Increment,
		Decrement,
		None
	}
	
	private ActionExecuted _actionExecuted = ActionExecuted.None;
	/// <summary>
	/// Pair numbers, one per pair of cards in the 40-card list; after shuffling, the first entries
	/// are the pairs dealt.
	/// </summary>
	private int[] _indices = new int[]{0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19};
	private float _verticalMargin = 240.0f;
	private float _horizontalMargin = 40.0f;
	private int _numberOfPlayableCards;

	public int NumberOfPlayableCards
	{
		get
		{
			return _numberOfPlayableCards;
		}
	}

	public void Setup(int numberOfPlayableCards)
	{
		for (int i = 0; i < _indices.Length; i++)
		{
			_indices[i] = i;
		}

		// Out-of-range counts clamp to 4 or 20; others snap down to the nearest level, so 10 goes
		// 4, 6, 8 and stops because the next level, 12, exceeds 10.
		if (numberOfPlayableCards < 4)
		{
			_numberOfPlayableCards = 4;
		}
		else if (numberOfPlayableCards > 20)
		{
			_numberOfPlayableCards = 20;
		}
		else
		{
			_numberOfPlayableCards = 4;
			while (_numberOfPlayableCards < 20 && NextLevel() <= numberOfPlayableCards)
			{
				_numberOfPlayableCards = NextLevel();
			}
		}

		_decLevelButton = _decLevelButton.GetComponent<MemoryGameLevelButton>();
		_decLevelButton.TouchNotification = DecrementLevel;
		_incLevelButton = _incLevelButton.GetComponent<MemoryGameLevelButton>();
		_incLevelButton.TouchNotification = IncrementLevel;

		DisableActions();
	}
	
	private void DecrementLevel()
	{
		// Only one action can be pending; further clicks are ignored until EnableActions or
		// ClearAction resets it.
		if (_enable && _actionExecuted == ActionExecuted.None && CanDecrementLevel())
		{
			_actionExecuted = ActionExecuted.Decrement;
			ActionExecutedNotification();
		}
	}
	
	private void IncrementLevel()
	{
		if (_enable && _actionExecuted == ActionExecuted.None && CanIncrementLevel())
		{
			_actionExecuted = ActionExecuted.Increment;
			ActionExecutedNotification();
		}
	}

	public void DisableActions()
	{
		this._enable = false;
		this._decLevelButton.Disable();
		this._incLevelButton.Disable();
	}

	public void EnableActions()
	{
		this._enable = true;
		// Each button is enabled only when its move is possible, so at 4 cards the decrement
		// button stays dimmed.
		if (CanDecrementLevel())
		{
			this._decLevelButton.Enable();
		}
		if (CanIncrementLevel())
		{
			this._incLevelButton.Enable();
		}
		_actionExecuted = ActionExecuted.None;
	}

	public bool DecrementingLevel()
	{
		return !_enable && _actionExecuted == ActionExecuted.Decrement;
	}

	public bool IncrementingLevel()
	{
		return !_enable && _actionExecuted == ActionExecuted.Increment;
	}

	public void ClearAction()
	{
		_actionExecuted = ActionExecuted.None;
	}

	private bool CanDecrementLevel()
	{
		return _numberOfPlayableCards > 4;
	}
	
	private bool CanIncrementLevel()
	{
		return _numberOfPlayableCards < 20;
	}

	public void IncreaseLevel()
	{
		_numberOfPlayableCards = NextLevel();
	}

	public void DecreaseLevel()
	{
		_numberOfPlayableCards = PreviousLevel();
	}

	public int NextLevel()
	{
        // Any count not matched below, including 20, maps to 20, which makes 20 the top level.
        int nextNumberOfCards = 20;
		if (_numberOfPlayableCards == 4)
		{
			nextNumberOfCards = 6;
		}
		else if (_numberOfPlayableCards == 6)
		{
			nextNumberOfCards = 8;
		}
		else if (_numberOfPlayableCards == 8)
		{
			nextNumberOfCards = 12;
		}
		else if (_numberOfPlayableCards == 12)
		{
			nextNumberOfCards = 16;
		}
        else if (_numberOfPlayableCards == 16)
        {
            nextNumberOfCards = 20;
        }
		return nextNumberOfCards;
	}

	public int PreviousLevel()
	{
        // Any count not matched below, including 4, maps to 4, which makes 4 the bottom level.
        int previousNumberOfCards = 4;
        if (_numberOfPlayableCards == 20)
        {
            previousNumberOfCards = 16;
        }
        else if (_numberOfPlayableCards == 16)
		{
			previousNumberOfCards = 12;
		}
		else if (_numberOfPlayableCards == 12)
		{
			previousNumberOfCards = 8;
		}
		else if (_numberOfPlayableCards == 8)
		{
			previousNumberOfCards = 6;
		}
		else if (_numberOfPlayableCards == 6)
		{
			previousNumberOfCards = 4;
		}
		return previousNumberOfCards;
	}

	public MemoryCard[] SetupCardsPlayMode(MemoryCard[] cardList)
	{
		MemoryCard[] playableCards;
		if (_numberOfPlayableCards == 4)
		{
			playableCards = SetupBasicLevel(2, 2, cardList);
		}
		else if (_numberOfPlayableCards == 6)
		{
			playableCards = SetupBasicLevel(2, 3, cardList);
		}
		else if (_numberOfPlayableCards == 8)
		{
			playableCards = SetupBasicLevel(2, 4, cardList);
		}
		else if (_numberOfPlayableCards == 12)
		{
			playableCards = SetupBasicLevel(3, 4, cardList);
		}
		else if (_numberOfPlayableCards == 16)
		{
			playableCards = SetupBasicLevel(4, 4, cardList);
		}
        else if (_numberOfPlayableCards == 20)
        {
            playableCards = SetupBasicLevel(4, 5, cardList);
        }
		else if (_numberOfPlayableCards == 30)
		{
			playableCards = SetupBasicLevel(5, 6, cardList);
		}
		else
		{
			playableCards = SetupBasicLevel(5, 8, cardList);
		}

        // Only x and y are scaled; z keeps its layout value.
        foreach (MemoryCard card in playableCards)
        {
            card.InGamePosition = new Vector3(card.InGamePosition.x * ScreenUtils.MINIGAME_SCALE, 
                card.InGamePosition.y * ScreenUtils.MINIGAME_SCALE, 
                card.InGamePosition.z);
        }

		return playableCards;
	}

	private float CalculateCardsScale(int numberOfRows, int numberOfColumns, MemoryCard card) 
	{
		// Calcula as escalas das cartas
		bool foundScale = false;
		// Starting just above 1 makes the first tried scale about 1; it then shrinks in 0.005
		// steps until the grid fits within the base width less 40 and the base height less 240.
		float scale = 1.005f;
		while(!foundScale)
		{
			scale -= 0.005f;
			float totalWidth = card.Width * scale * numberOfColumns;
			if (totalWidth < ScreenUtils.Instance.BaseWidth - _horizontalMargin)
			{
				float totalHeight = card.Height * scale * numberOfRows;
				if (totalHeight < ScreenUtils.Instance.BaseHeight - _verticalMargin)
				{
					foundScale = true;
				}
			}
		}
		return scale;
	}

	private MemoryCard[] SetupBasicLevel(int numberOfRows, int numberOfColumns, MemoryCard[] cardList)
	{
		// Permuta os indices
		_indices = ArrayUtils.Shuffle(_indices);

		// One pair per two grid cells, so a 3 by 4 grid takes 6 pairs.
		int num = numberOfRows * numberOfColumns / 2;

		// Altera o indice [12] para ficar dentro de um dos numbers menores
		int i;
		for (i = 0; i < _indices.Length; i++)
		{
			// Swaps pair 12 into a random slot among the first num, so that pair is always dealt;
			// the value it displaces moves to where 12 was.
			if (_indices[i] == 12)
			{
				int randIndex = UnityEngine.Random.Range(0, num);
				int oldValue = _indices[randIndex];
				_indices[randIndex] = 12;
				_indices[i] = oldValue;
				break;
			}
		}

		MemoryCard[] playableCards = new MemoryCard[_numberOfPlayableCards];

		// Calcula as cartas
		float scale = CalculateCardsScale(numberOfRows, numberOfColumns, cardList[0]);
		int j;
		for (j = 0; j < _numberOfPlayableCards; j++)
		{
			// Maps card j to pair _indices[j / 2]: with _indices[0] = 7, cards 0 and 1 take list
			// entries 14 and 15.
			int index = _indices[j / 2] * 2 + j % 2;
			playableCards[j] = cardList[index];
			playableCards[j].SetScale(scale);
		}

		// Permuta as cartas
		playableCards = ArrayUtils.Shuffle(playableCards);

		MemoryCard memoryCard = playableCards[0];
		// Calcula os espaços entre as cartas
		float totalWidthMargin = ScreenUtils.Instance.BaseWidth - numberOfColumns * (memoryCard.Width * scale);
		// The leftover width splits into columns + 3 equal gaps: two on the left, one between each
		// pair of columns, and two on the right.
		float horizontalSpace = totalWidthMargin / (numberOfColumns + 3);
		float horizontalMargin = horizontalSpace * 2.0f;
		float totalHeightMargin = ScreenUtils.Instance.BaseHeight - _verticalMargin - numberOfRows * (memoryCard.Height * scale);
		// The extra 240 is left out of the gaps, so two gaps plus that margin sit above the top
		// row, while the bottom row sits two gaps above the bottom edge.
		float verticalSpace = totalHeightMargin / (numberOfRows + 3);
		float verticalMargin = verticalSpace * 2.0f;

		// Calcula o ponto inicial em que as cartas sao espalhadas
		float initialX = -(ScreenUtils.Instance.BaseWidth - memoryCard.Width * scale) / 2.0f;
		float initialY = -(ScreenUtils.Instance.BaseHeight - memoryCard.Height  * scale) / 2.0f;
		float zPosition = memoryCard.transform.position.z;

		int k;
		for (k = 0; k < numberOfRows; k++) 
		{
			float verticalPosition = initialY + verticalMargin + memoryCard.Height * scale * k + verticalSpace * k;
			int q;
			for (q = 0; q < numberOfColumns; q++) 
			{
				float horizontalPosition = initialX + horizontalMargin + memoryCard.Width * scale * q + horizontalSpace * q;
				playableCards[k * numberOfColumns + q].InGamePosition = new Vector3(horizontalPosition, verticalPosition, zPosition);
			}
		}

		return playableCards;
	}
}
