/*
 * Runs the skin-selection screen. On each enable it waits a frame, refreshes every card's lock
 * state, centers the scroll view on the current skin's card and plays the intros. Picking an
 * unlocked card sets SkinManager.CurrentSkin, destroying the old skin's scenes first. The chosen
 * card then moves to the center while the others fade, the outros play, and the world scene loads.
 * The back button and Escape load the world scene too; _loading allows one load per enable.
 */
using UnityEngine;
using System.Collections;

public class SkinWagonController : MonoBehaviour
{
	public UILabel _titleLabel;

	public string _wagonTitleKey = "ChangeSkinTitle";

	private SkinCardController _currentSelectedCard;

	public SkeletonAnimation _bgSpine;
	public SkinCardController[] _skinCards;

	public BackButton _backButton;

	public UIScrollView _scrollView;

	private bool _loading;

	private bool _androidBackPressed;

	void Awake() 
	{
		_backButton.TouchNotification += BackButtonClicked;
	}

	void OnEnable()
	{
		// The coroutine's work begins a frame later, after these flags are reset.
		StartCoroutine(SetupWagon ());
		_loading = false;
		_androidBackPressed = false;
	}

	private IEnumerator SetupWagon()
	{
		yield return null;

		SetupButtons();

		_currentSelectedCard = GetSkinButtonOfType(SkinManager.Instance.CurrentSkin);
		
		MoveToSelectedCard();
		PlayIntro();
		_titleLabel.text = LocationProvider.Instance.GetString(_wagonTitleKey);
	}

	private void SetupButtons() {
		for(int i = 0; i < _skinCards.Length; i++) {
			_skinCards [i].Setup ();
		}
	}

	public void SwitchSkin(SkinCardController card)
	{
		if(!_loading)
		{
			_loading = true;
			
			// Order matters: the old CurrentSkin's scenes are destroyed before it is replaced,
			// then the card is found by the new skin.
			if(_currentSelectedCard.Skin != card.Skin)
			{
				_currentSelectedCard.PlayUnselectedAnimation();
				SceneManager.Instance.DestroyAllScenesFromSkin(SkinManager.Instance.CurrentSkin);
				SkinManager.Instance.CurrentSkin = card.Skin;
				_currentSelectedCard = GetSkinButtonOfType(card.Skin);
				_currentSelectedCard.PlaySelectedAnimation();
				StartCoroutine(LoadWorld());
			}
			else
			{
				_currentSelectedCard.PlaySelectedAnimation();
				StartCoroutine(LoadWorld());
			}
			
			// The 0.5 s moves and fades it starts end before LoadWorld plays the outros at 1 s.
			SelectCard();
		}
	}

	public void ReturnToSkin()
	{
		if(!_loading)
		{
			_loading = true;
			SceneManager.Instance.LoadScene(SceneData.SceneCategory.World, true);
		}
	}

	private void PlayOutro()
	{
		foreach(SkinCardController card in _skinCards)
		{
			card.PlayOutro(card.Skin == SkinManager.Instance.CurrentSkin);
		}
	}

	private void PlayIntro()
	{
		foreach(SkinCardController card in _skinCards)	
		{
			card.PlayIntro(card.Skin == SkinManager.Instance.CurrentSkin);
		}
	}
	
	private IEnumerator LoadWorld()
	{
		yield return new WaitForSeconds(1.0f);
		PlayOutro();
		yield return new WaitForSeconds(0.1f);
		SceneManager.Instance.LoadScene(SceneData.SceneCategory.World, true);
	}

	private void Update() 
	{
		// GetKey stays true while Escape is held, so _androidBackPressed limits this to one call
		// per enable. The key is ignored while any window is on the WindowsManager stack.
		if(Input.GetKey(KeyCode.Escape))
		{
			if(WindowsManager.Instance.GetStackSize() == 0 && !_androidBackPressed)
			{
				_androidBackPressed = true;
				BackButtonClicked();
			}
		}
	}

	private void SelectCard()
	{
		foreach(SkinCardController card in _skinCards)
		{
			if(card == _currentSelectedCard)
			{
				Vector3[] worldCorners = _scrollView.panel.worldCorners;
				// Corners 0 and 2 are opposite, so their midpoint is the panel center. The y comes
				// from the card, and z is set 0.1 below the card's z.
				Vector3 centerPoint = (worldCorners[2] + worldCorners[0]) / 2;
				Vector3 cardPosition = card.transform.position;
				centerPoint.y = cardPosition.y;
				centerPoint.z = card.transform.position.z - 0.1f;

				StartCoroutine(card.MoveCard(0.5f, centerPoint));
			}
			else
			{
				StartCoroutine(card.PlayFadeOut(0.5f));
			}
		}
	}
	
	/// <summary>
	/// Resets every card, then scrolls by the x gap between the panel center and the current card,
	/// clamped to bounds. For example, center x 0 and card x 3 move the view by -3.
	/// </summary>
	private void MoveToSelectedCard()
	{
		foreach(SkinCardController card in _skinCards)
		{
			card.Reset();
		}
		
		Vector3[] worldCorners = _scrollView.panel.worldCorners;
		Vector3 centerPoint = (worldCorners[2] + worldCorners[0]) / 2;
		Vector3 movementVector = Vector3.zero;

		movementVector.x = centerPoint.x - _currentSelectedCard.transform.position.x;
		
		_scrollView.MoveAbsolute(movementVector);
		_scrollView.RestrictWithinBounds(true, true, true);
	}
	
	public void BackButtonClicked()
	{
		AudioManager.Instance.Play("Back");
		ReturnToSkin();
	}

	/// <summary>
	/// Returns the first card with that skin, or null if none matches.
	/// </summary>
	private SkinCardController GetSkinButtonOfType(SceneData.SkinType type)
	{
		foreach(SkinCardController card in _skinCards)
		{
			if(card.Skin == type)
			{
				return card;
			}
		}
		
		return null;
	}
}
