using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Coloring book: a cover plus every drawing, shuffled, shown two pages at a time (front and back)
/// and flipped with tweens. Index 0 is the slot shown before the first flip, so indices run
/// 0.._drawings.Length.
/// </summary>
public class BookController : MonoBehaviour {
	
	#region "Constant"
	// Defines the states the book can be in, used to manage the animations we make
	private enum BookState 
	{
		FlippingForward,
		FlippingBackward,
		Idle,
	};
	#endregion
	
	#region "__Public Variables__"
	// Game Objects the code uses and or needs to instantiate in the scene
	public GameObject _notebookCenter;
	public GameObject _pageRotationCenter;
	public GameObject _bookCover;
	public GameObject _pagePrefab;
	public DrawItem[] _drawings;
	
	public GameObject _pagePoolRoot;
	public TweenScale _pageFlipperForward;
	public TweenScale _pageFlipperBackward;
	
	#endregion
	
	#region "Private Variables"
	
	// Game Objects the code needs for Operation
	private GameObject _pageBeingFlipped;
	
	
	private DrawPageLoader _backPage;
	private DrawPageLoader _frontPage;
	
	public string    _pageFlipSoundName;
	#endregion
	
	// Story Variables
	private List<DrawPageLoader> _drawingOrder;
	private int _currentColoringIndice;
	
	// Delegates
	public Action<DrawingColorManager> DrawingColorManagerChanged;
	public Action ReachedBeginingOfBook;
	public Action LeftBeginingOfBook;
	public Action ReachedEndOfBook;
	public Action LeftEndOfBook;
	
	// States
	private BookState _currentBookState = BookState.Idle;
	
	#region "__Unity__"	
	void Awake()
	{
		
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	IEnumerator FlipFirstPage()
	{
		if( ReachedBeginingOfBook != null ) 
		{		
			ReachedBeginingOfBook();
		}
		// Short pause so the closed book is seen before the automatic first flip.
		yield return new WaitForSeconds( 1.0f );
		FlipPageForward();
	}
	
	
	void Update () {
		
	}
	#endregion
	
	
	#region "__State Machine Management__"
	void ChangeBookState( BookState stateToChange )
	{
		
		if( ExitBookState( _currentBookState, stateToChange ) ) 
		{
			EnterBookState( stateToChange );
		}
		
	}
	
	bool ExitBookState( BookState stateToExit, BookState stateToEnter )
	{
		bool ret = true;
		
		switch( stateToExit )
		{
		case BookState.FlippingForward:
		case BookState.FlippingBackward:
			// A flip in progress can only end in Idle; flip requests during a flip are dropped.
			if( stateToEnter != BookState.Idle )
			{
				ret = false;
			}
			break;
			
		case BookState.Idle:
			break;
		}
		return ret;
	}
	
	void EnterBookState( BookState stateToEnter )
	{
		bool validTransition = true;
		
		switch( stateToEnter ) 
		{
		case BookState.FlippingForward:
			// The last drawing sits at index _drawings.Length because the cover adds one entry to
			// the list.
			if( _currentColoringIndice == _drawings.Length )
			{
				validTransition = false;
			} else {
				SetupAndFlipPageForward();
			}
			break;
		case BookState.FlippingBackward:
			// Index 1 is the first page after the automatic opening flip, so going back from there
			// would reopen the start.
			if( _currentColoringIndice <= 1 ) // a check to see if we're on the cover
			{
				validTransition = false;
			} else {
				SetupAndFlipPageBackwards();
			}
			break;
		case BookState.Idle:
			SetupBookIdle();
			break;
		}
		
		if( validTransition )
		{
			_currentBookState = stateToEnter;
		}
	}
	#endregion
	
	#region "__States__ Management Methods"
	DrawPageLoader LoadCurrentPage()
	{
		// Activates the page and loads its textures on demand; pages are kept inactive and
		// unloaded otherwise.
		DrawPageLoader ret = _drawingOrder[ _currentColoringIndice ];
		
		ret.gameObject.ForceSetActive( true );
		ret.LoadTextures();
		return ret;
	}
	
	IEnumerator PositionPageOnCenter( GameObject pageToSet )
	{
		// Waits one frame so the new page's parenting under the pool has settled before it is
		// placed.
		yield return null;
		pageToSet.transform.position = _notebookCenter.transform.position;
	}
	
	void ChangeBookIndice( bool flipForward )
	{
		_currentColoringIndice += flipForward ? 1 : -1;
		
		// Events fire only when all four handlers are set, so partially wired listeners get no
		// notifications.
		if( ReachedBeginingOfBook != null && LeftBeginingOfBook != null && ReachedEndOfBook != null && LeftEndOfBook != null )
		{			
			if( flipForward )
			{
				// e.g. 5 drawings give 6 entries; reaching index 5 disables the forward button.
				if( _currentColoringIndice == _drawingOrder.Count - 1 )
				{
					ReachedEndOfBook();
				}
				
				if( _currentColoringIndice > 1 )
				{
					LeftBeginingOfBook();
				}
			}
			else
			{
				if( _currentColoringIndice < _drawingOrder.Count - 1 )
				{
					LeftEndOfBook();
				}
				
				if( _currentColoringIndice == 1 )
				{
					ReachedBeginingOfBook();
				}	
			}	
		}

	}
	#endregion
	
	#region "__Code__ Functions for Book State Manipulation"
	void SetupAndFlipPageForward()
	{
		// Index changes before loading so LoadCurrentPage picks up the next page.
		ChangeBookIndice( true );
		
		_pageBeingFlipped = _frontPage.gameObject; 
		
		PrepareFlipPage();
		// set the back page up
		_backPage = LoadCurrentPage();
		// move the new back page to the notebook center to prepare for the flip
		_backPage.transform.position = _notebookCenter.transform.position;
		PerformPageFlip( _backPage, _pageFlipperForward );
	}
	
	void SetupAndFlipPageBackwards()
	{
		ChangeBookIndice( false );

		// The old front page becomes the back page and the previous one is loaded in front of it
		// to flip in.
		_backPage = _frontPage;
		// move the new back page to the notebook center to prepare for the flip
		_backPage.transform.position = _notebookCenter.transform.position;
		// set the back page up
		_frontPage = LoadCurrentPage();
		
		_pageBeingFlipped = _frontPage.gameObject;
		
		PerformPageFlip( _frontPage, _pageFlipperBackward );
	}
	
	void PerformPageFlip( DrawPageLoader newActiveColorManager, TweenScale flipTween )
	{
		// update our front page;
		if( DrawingColorManagerChanged != null )
		{
			DrawingColorManagerChanged( newActiveColorManager.GetComponentInChildren< DrawingColorManager >() );
		}
		
		PrepareFlipPage();
		
		// Rewinds so every flip plays the full tween from the start.
		flipTween.ResetToBeginning(); 
		flipTween.Play(true);
		AudioManager.Instance.PlayWithDynamicAudioSource( _pageFlipSoundName );
	}
	
	void PrepareFlipPage()
	{
		// The flipping page is reparented to the rotation pivot with a reset transform so the
		// tween turns it around that point.
		_pageBeingFlipped.transform.SetParentAndCopyTransform( _pageRotationCenter.transform );
		NGUITools.MarkParentAsChanged( _pageRotationCenter );
		_pageBeingFlipped.transform.localPosition = Vector3.zero;
		_pageBeingFlipped.transform.rotation = Quaternion.identity;
		_pageBeingFlipped.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Runs before _currentBookState becomes Idle, so it still reads the direction of the flip that
	/// just ended.
	/// </summary>
	void SetupBookIdle()
	{
		// Move the page being flipped back into the pool
		_pageBeingFlipped.transform.SetParentAndCopyTransform( _pagePoolRoot.transform );
		_pageBeingFlipped.transform.position = _notebookCenter.transform.position;
		
		// The following part depends on which way we flipped to figure out how to organize our pages
		if( _currentBookState == BookState.FlippingForward ) 
		{
			// we flipped forward, so get rid of our front facing page, and move our back page forwards
			_frontPage.UnloadTextures();
			_frontPage.gameObject.ForceSetActive( false );
			_frontPage = _backPage;
			
			// Pre-selects the next page as back page without loading it; it is loaded on the next
			// forward flip.
			if( _currentColoringIndice + 1 < _drawings.Length )
			{
				_backPage = _drawingOrder[ _currentColoringIndice + 1 ];
			}
			
		} 
		else 
		{	// we flipped backwards, so we keep front and get rid of back
			_backPage.UnloadTextures();
			_backPage.gameObject.ForceSetActive(false);
		}
	}
	#endregion
	
	#region "__Book Public Interface__"
	public void PageFlipEnded()
	{
		ChangeBookState( BookState.Idle );
	}
	
	public void FlipPageForward()
	{
		ChangeBookState( BookState.FlippingForward );
	}
	
	public void FlipPageBackwards()
	{
		ChangeBookState( BookState.FlippingBackward );
	}
	
	public void ResetBook()
	{
		// The page list is built once and reshuffled on every reset.
		MakeRandomDrawList();
		ClearPageColors();

		if( _frontPage != null )
		{
			_frontPage.UnloadTextures();
		}

		if( _backPage != null )
		{
			_backPage.UnloadTextures();
		}
		
		_pageFlipperBackward.ResetToBeginning();
		_pageFlipperForward.ResetToBeginning();
		
		// set the back page up
		_frontPage = _drawingOrder[0];
		_currentColoringIndice = 0;
		
		_frontPage.gameObject.ForceSetActive( true );
		_frontPage.LoadTextures();
		
		// Opens the book after the delay, which also disables the back button at the start.
		StartCoroutine( FlipFirstPage() );
	}
	
	private DrawPageLoader InstantiatePage( GameObject pageToInstantiate, DrawItem item )
	{
		GameObject newPage = GameObject.Instantiate( pageToInstantiate ) as GameObject;
		newPage.transform.parent = _pagePoolRoot.transform;
		// Instantiated objects come out at a different scale under the pool parent, so the scale
		// is reset.
		newPage.transform.localScale = Vector3.one; // hack, because dynamically instantiated objects seem to be bigger because of the parent
		
		// unity for some reason doesn't run an Update on the page you instantiate, so I made this coroutine, I suppose it has to due with how refreshing the parenting and position work on children of uipanels :\
		StartCoroutine( PositionPageOnCenter( newPage ) );

		DrawPageLoader pageLoader = newPage.GetComponent< DrawPageLoader >();				
		pageLoader.MyItem = item;

		// Pages are pooled inactive until LoadCurrentPage shows them.
		newPage.gameObject.ForceSetActive( false );
		
		return pageLoader;
	}
	
	private void MakeRandomDrawList()
	{
		// setup the books indices
		if( _drawingOrder == null ) 
		{
			_drawingOrder = new List< DrawPageLoader >();
			
			// setup the cover
			DrawItem backCover = new DrawItem();
			// The cover has no drawing images; "NoImage" names assets that LoadTextures simply
			// skips when not found.
			backCover.ColorImage = "NoImage";
			backCover.OutlineImage = "NoImage";
			_drawingOrder.Add( InstantiatePage( _bookCover, backCover ) );
			
			// load in the drawings
			foreach( DrawItem drawings in _drawings )
			{
				_drawingOrder.Add( InstantiatePage( _pagePrefab, drawings ) );
			}
			
			NGUITools.MarkParentAsChanged( _pagePoolRoot );
		}
		
		// shuffle the array
		ShuffleArray( _drawingOrder );
	}
	
	void ShuffleArray( List< DrawPageLoader > list )
	{
		// http://en.wikipedia.org/wiki/Yates_shuffle#The_.22inside-out.22_algorithm
		for (int i = 1; i < list.Count; i++)
		{
			DrawPageLoader newVal = list[ i ];
			int j = UnityEngine.Random.Range( i, list.Count );
			
			list[ i ] = list[ j ];
			list[ j ] = newVal;
		}
	}
	
	private void ClearPageColors()
	{
		foreach( DrawPageLoader drawings in _drawingOrder )
		{
			// The cover prefab may have no colour texture.
			if( drawings.ColorTexture != null ) {
				drawings.ColorTexture.ClearRampTexture();
			}
		}
	}
	#endregion
}
