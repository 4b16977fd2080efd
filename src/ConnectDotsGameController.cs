/*
 * Runs a connect-the-dots minigame in which the player drags a finger from the current star to the
 * next, and a Vectrosity line follows the touch through a fixed-size point buffer. Each frame,
 * Update passes the pointer position and the current dot's position to UpdateTouch, which routes
 * the touch to Click, Drag or Release. Reaching a middle dot calls CheckDot to advance _dot;
 * reaching dot 0 again after the last dot starts FinishLevel, which fades out the stars and line
 * and reveals the level picture. Levels appear in the shuffled order built by
 * GenerateLevelsSequence, and InitStars creates each level's stars the first time that level is
 * shown. The back and forward buttons slide levels in through coroutines guarded by two finish
 * flags, and Activated must run before Update reads _currentLevel.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Vectrosity;

using Syvelix.BravaVo;
using Syvelix.BravaVo.UI;

public class ConnectDotsGameController : MiniGameBase, ILanguageChangeListener, ISceneLifeCycleListener {

	/// <summary>
	/// Click enters Dragging when the press is near a star. Release and level completion return to
	/// None, and touch drags only extend the line while in Dragging.
	/// </summary>
	public enum DragState {
	    Dragging,
	    None
	}
	
	/// <summary>
	/// Size of linePoints. Once lineIndex reaches maxPoints - 1, canDraw turns false and Drag stops
	/// adding points until a slide or deactivation resets it.
	/// </summary>
	public int maxPoints = 1000;
	public float lineWidth = 4.0f;
	/// <summary>
	/// Squared into sqrMinPixelMove in Start and compared against distances between world positions
	/// from ScreenToWorldPoint, so the threshold is in world units.
	/// </summary>
	public float minPixelMove = 5.0f;
	
	public ConnectDotsLevel[] _levels;
	public ConnectDotsStarController _starControllerPrefab;
	
	public Camera _camera;
	
	public BackButton _backButton;
	public Clickable _backwardButton;
	public Clickable _forwardButton;
	
	public AnimationCurve _levelAnimationCurve;
	
	public Material lineMaterial;
	public bool useEndCap = false;
	public Texture2D capTex;
	public Material capMaterial;
	
	public UILabel _title;
	
	/// <summary>
	/// Indexed first by level index (not sequence position), then by dot index. A level's entry
	/// stays null until InitStars builds that level's stars.
	/// </summary>
	private ConnectDotsStarController[][] _instatiatedStarController;
	
	/// <summary>
	/// Permutation of level indices. _currentLevelIndex is a position in this list, so the level on
	/// screen is _levels[_levelsSequence[_currentLevelIndex]].
	/// </summary>
	private List<int> _levelsSequence;
	
	private int _currentLevelIndex;
	private ConnectDotsLevel _currentLevel;
	/// <summary>
	/// Index of the dot the line currently starts from. GetNextDot wraps from the last dot to 0, so
	/// the final segment closes the shape on the first dot.
	/// </summary>
	private int _dot;
	/// <summary>
	/// Set by Drag when a middle dot is reached, so that Release snaps the line end onto that dot
	/// instead of trimming back.
	/// </summary>
	private bool _finishLine;
	/// <summary>
	/// True once _dot is the last index, so the next hit on dot 0 completes the level. Only
	/// InitLevel and Desactived clear it.
	/// </summary>
	private bool _lastDot;
	/// <summary>
	/// This flag and the next must both be true before a back or forward press starts a slide.
	/// FinishLevel clears this one, and each slide clears the other until it ends.
	/// </summary>
	private bool _levelAnimationFinished = true;
	private bool _levelTransitionFinished = true;
	
	DragState _currentState = DragState.None;
	
	VectorLine line;
	
	/// <summary>
	/// Points 0..lineIndex hold the drawn path, each with z set to 1 so it lies on the dots' plane.
	/// </summary>
	Vector3[] linePoints;
	int lineIndex;
	/// <summary>
	/// Buffer index one past the point stored when the line last reached a dot. Zero means no dot
	/// has been reached on this level yet, so Release erases the whole line.
	/// </summary>
	int checkDotIndex;
	private bool canDraw = true;
	
	/// <summary>
	/// Kept squared so Drag can compare sqrMagnitude without a square root, e.g. minPixelMove 5
	/// gives 25.
	/// </summary>
	private float sqrMinPixelMove;
	
	/// <summary>
	/// Blocks repeated Escape presses from loading the playground scene more than once. Each
	/// activation resets it.
	/// </summary>
	private bool _androidBackPressed;
	
	/// <summary>
	/// Count of levels completed since OnEnable, reported after each completion and once more by
	/// LogPlayed on disable.
	/// </summary>
	private int _finishedLevels;

    private const string _connectDotIntroSound = "ConnectDotsIntro";
	
	void ILanguageChangeListener.LanguageChanged() {
		SetLocalizedTexts();
	}
	
	void Awake() {
		base.Awake();
		
		SceneManager.RegisterLifeCycleListener(this.gameObject, this);
		
		SetupButtons();
		
		SetLocalizedTexts();
		
		LocationProvider.Instance.RegisterLanguageChangeListener(this);
	
		/*############################Vector Trace Code#############################*/
		VectorLine.SetCamera(_camera);
		VectorLine.vectorLayer3D = 9;
		/*##########################################################################*/
	}
	
	private void SetLocalizedTexts() {
		_title.text = LocationProvider.Instance.GetString("ConnectDotsMinigameTitle");
	}
	
	void OnEnable() {
		_finishedLevels = 0;
		base.OnEnable();
		AudioManager.Instance.Play(_connectDotIntroSound, false);
	}
	
	/// <summary>
	/// Logs how many levels were finished during this enabled period.
	/// </summary>
	private void OnDisable() {
		LogPlayed(_finishedLevels.ToString());
		
		AudioManager.Instance.Stop(_connectDotIntroSound);
	}
	
	// Use this for initialization
	void Start () {
		/*############################Vector Trace Code#############################*/
		linePoints = new Vector3[maxPoints];
        // Drag, Release and the slides write into linePoints, then call Draw3D with minDrawIndex
        // and maxDrawIndex limited to the changed range.
        line = new VectorLine("DrawnLine", linePoints, lineMaterial, lineWidth, LineType.Continuous, Joins.Weld);
		if(useEndCap) {
        	line.endCap = "cap";
		}
        sqrMinPixelMove = minPixelMove * minPixelMove;
		/*##########################################################################*/
	}
	
	
	#region ISceneLifeCycleListener implementation
	
	public void Activated (bool reuse, string lastSceneName) {
		ActiveScene();
	}
	
	/// <summary>
	/// Reshuffles the order, hides every picture, clears the completion of levels finished earlier,
	/// hides all levels but the first in the new order, and builds that level's stars centred at x
	/// 0. It relies on _currentLevelIndex being 0, which is its initial value and what Desactived
	/// sets.
	/// </summary>
	private void ActiveScene() {
		GenerateLevelsSequence ();
		ConnectDotsLevel level;
		
		foreach(int currentLevelIndex in 
				_levelsSequence) {
			
			level = _levels[currentLevelIndex];
					
			level.ConnectDotsImageController.gameObject.ForceSetActive(false);
			
			// Clearing Completed makes the level playable again, and InitStars later reuses its
			// existing star objects.
			if(level.Completed) {
				level.Completed = false;
				foreach(ConnectDotsStarController starController in 
						_instatiatedStarController[currentLevelIndex]) {
							starController.SetAlpha(1.0f);
				}
			}
			
			if(currentLevelIndex != _levelsSequence[0]) {
				level.gameObject.ForceSetActive(false);
			}
				
		}
		
		_currentLevel = _levels[_levelsSequence[0]];
		
		_currentLevel.gameObject.ForceSetActive(true);
		_currentLevel.ConnectDotsImageController.gameObject.ForceSetActive(false);
		_currentLevel.transform.position = new Vector3(0, _currentLevel.transform.position.y, 1.0f);
		// Creates or resets the stars; after 0.35 s, dot 0 is marked and dot 1 is flagged as next.
		InitStars(true);	
		
		_backwardButton.AddMethodToCallOnClick(BackwardLevel);
		_forwardButton.AddMethodToCallOnClick(ForwardLevel);
		
		_androidBackPressed = false;
	}
	
	/// <summary>
	/// Returns to sequence position 0 and clears dot progress and the line, so the next activation
	/// starts cleanly on a fresh shuffle.
	/// </summary>
	public void Desactived () {
		_currentLevel.gameObject.ForceSetActive(false);
		_currentLevel.ConnectDotsImageController.gameObject.ForceSetActive(false);
		
		_currentLevelIndex = 0;
		_dot = 0;
		_finishLine = false;
		_lastDot = false;
		/*############################Vector Trace Code#############################*/
		line.ZeroPoints();
		line.minDrawIndex = 0;
		line.maxDrawIndex = maxPoints - 1;
		line.Draw3D();
	
		canDraw = true;
	
		lineIndex = 0;
		checkDotIndex = 0;
	
		// Restores full opacity, because FinishLevel fades the line colour to transparent.
		line.SetColor(new Color(1.0f,1.0f,1.0f,1.0f));
		/*##########################################################################*/
	}
	
	public void Destroyed () {
		
	}
	
	#endregion
	
	
	void Update () {
		// A completed level takes no drawing input; only the navigation and back buttons stay
		// active.
		if(!_currentLevel.Completed) {
			// take the line start position and set its z coord to the world distance between the camera and the drawing plane
			Vector3 linePosition = _camera.ScreenToWorldPoint (Input.mousePosition);
			linePosition.z = 1.0f;
			
			Vector3 currentDotPosition = Vector3.zero;
			
			// get the dot position
			currentDotPosition = _instatiatedStarController[_levelsSequence[_currentLevelIndex]][_dot].transform.position;
			currentDotPosition.z = 1.0f;
			
			UpdateTouch(linePosition, currentDotPosition);
		}
		
		if (Application.platform == RuntimePlatform.Android) {
			if(Input.GetKeyUp(KeyCode.Escape) && !_androidBackPressed) {
				_androidBackPressed = true;
				GoToPlaygroundHandler();				
			}
		}
	}
	
	void OnDestroy() {
		_backwardButton.RemoveMethodToCallOnClick(BackwardLevel);
		_forwardButton.RemoveMethodToCallOnClick(ForwardLevel);
		
		if(LocationProvider.Instance != null) {
			LocationProvider.Instance.UnregisterLanguageChangeListener(this);
		}
	}
	
	private void SetupButtons() {
		_backButton.TouchNotification += GoToPlaygroundHandler;
	}
	
	private void GoToPlaygroundHandler() {
		if(AudioManager.Instance != null) {
			AudioManager.Instance.Play("Back", false);
		}
		AnalyticsManager.Instance.LogFlurryEndTimedEvent("Abriu Brincadeira: ConnectDotsGame");		
		SceneManager.Instance.LoadScene(SceneData.SceneCategory.Playground, true, string.Empty);
	}
	
	void UpdateEditor(Vector3 linePosition, Vector3 currentDotPosition) {
		switch (_currentState) {
			// If the left mouse button is just down then wait for the user to drag the mouse some distance
        	case DragState.None:
        		if (Input.GetButtonDown ("Fire1")) {
					Click();
				}
	    	    break;
			
			// User is dragging out the line, so draw it
    	    case DragState.Dragging:
				if (Input.GetButtonUp ("Fire1")) {
					Release(currentDotPosition);
				}
				else {
					Drag(linePosition, currentDotPosition);
				}
        		break;
		}
	}
	
	/// <summary>
	/// Only the first touch drives the line. Began may start a drag, Moved and Stationary extend it
	/// only while Dragging, and Ended releases it.
	/// </summary>
	void UpdateTouch(Vector3 linePosition, Vector3 currentDotPosition) {
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
			
			if (touch.phase == TouchPhase.Began) {
				Click();
			}
			else if((touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) &&
					_currentState == DragState.Dragging) {
				Drag(linePosition, currentDotPosition);
			}
			else if (touch.phase == TouchPhase.Ended) {
				Release(currentDotPosition);
			}
		}
	}
	
	/// <summary>
	/// A drag starts only when the press is within 0.1 world units (x and y only) of the current
	/// dot or the next dot.
	/// </summary>
	private void Click() {
		//click inicial, segundo click.
		float distanceFromCurrentDot = GetMagnitudeByMousePosition(_instatiatedStarController[_levelsSequence[_currentLevelIndex]][_dot].transform.position);
		float distanceFromNextDot = GetMagnitudeByMousePosition(_instatiatedStarController[_levelsSequence[_currentLevelIndex]][GetNextDot()].transform.position);
		
		if(distanceFromCurrentDot < 0.1f || distanceFromNextDot < 0.1f) {
			//primeiro click
			if(lineIndex == 0 || distanceFromNextDot < 0.1f) {
				linePoints[lineIndex] = _instatiatedStarController[_levelsSequence[_currentLevelIndex]][_dot].transform.position;
				linePoints[lineIndex].z = 1f;
			}
			_currentState = DragState.Dragging;
		}
	}
	
	
	private void Drag(Vector3 linePosition, Vector3 currentDotPosition) {
		if(canDraw) {
			// if the mouse is at least minPixelMove pixels from the last node then
			// set the new node position and note that we need to redraw the line
			float distanceFromNextDot;
			
			// Adds a point only when the pointer has moved strictly more than minPixelMove from
			// the last point. For example, with 5, a move of (3, 4) gives 25, which is not
			// greater, so no point is added.
			if((linePosition - linePoints[lineIndex]).sqrMagnitude > sqrMinPixelMove) {
				lineIndex++;
				
				linePoints[lineIndex] = linePosition;
				// Limits redrawing to the single new segment from the previous point.
				line.minDrawIndex = lineIndex-1;
				line.maxDrawIndex = lineIndex;
				
				if(lineIndex >= maxPoints - 1) {
					canDraw = false;
				}
				
				line.Draw3D();
				
				// check if its near the next dot
				distanceFromNextDot = GetMagnitudeByMousePosition(_instatiatedStarController[_levelsSequence[_currentLevelIndex]][GetNextDot()].transform.position);
			
				// While _lastDot is true the next dot is 0, so reaching it closes the shape: the
				// drag ends, one more point is placed exactly on dot 0, and FinishLevel runs.
				if(_lastDot && distanceFromNextDot < 0.1f) { // level completed
					// stop drawing
					_currentState = DragState.None;
					//continue drawing to the last dot position
					lineIndex++;
					linePoints[lineIndex] = _instatiatedStarController[_levelsSequence[_currentLevelIndex]][GetNextDot()].transform.position;
					linePoints[lineIndex].z = 1.0f;
					line.minDrawIndex = lineIndex-1;
					line.maxDrawIndex = lineIndex;
					line.Draw3D();
					
					StartCoroutine(FinishLevel());
				}
				else if(distanceFromNextDot < 0.1f) {
					
					// A middle dot was reached. CheckDot advances _dot immediately, so continued
					// dragging now aims at the following dot. For example, a hit at lineIndex 12
					// sets checkDotIndex to 13, and Release later trims the line from point 13 and
					// places point 13 on the reached dot.
					_finishLine = true;
					
					checkDotIndex = lineIndex+1;
					CheckDot();
				}
			}
		}
	}
	
	private void Release(Vector3 currentDotPosition) {
		// stop drawing
		_currentState = DragState.None;
		
		// No dot has been reached on this level, so the whole line is erased and drawing restarts
		// from the first dot.
		if(checkDotIndex == 0) {
			//back to initial state
			line.ZeroPoints();
			line.minDrawIndex = 0;
			line.maxDrawIndex = maxPoints - 1;
			line.Draw3D();
			
			lineIndex = 0;
		}
		else {
			//put back to the check dot position, and check the option to continue drawing.
			line.ZeroPoints(checkDotIndex);
			line.minDrawIndex = checkDotIndex;
			line.maxDrawIndex = lineIndex;
			line.Draw3D();
			
			if(_finishLine) {
				_finishLine = false;
				
				lineIndex = checkDotIndex;
				// Update read currentDotPosition after CheckDot had already advanced _dot, so it
				// is the dot just reached.
				linePoints[lineIndex] = currentDotPosition;
				line.minDrawIndex = lineIndex-1;
				line.maxDrawIndex = lineIndex;
				if(lineIndex >= maxPoints - 1) {
					canDraw = false;
				}
				
				line.Draw3D();
				//add to skip dot that we just reached
				checkDotIndex++;
			}
			else {
				//restore
				lineIndex = checkDotIndex - 1;
			}
		}
	}
	
	/// <summary>
	/// Returns the x-y distance between the pointer's world position and the given point, ignoring
	/// z. All 0.1 hit tests use it.
	/// </summary>
	private float GetMagnitudeByMousePosition(Vector3 vector) {
		Vector3 linePosition = _camera.ScreenToWorldPoint (Input.mousePosition);
			
		Vector3 distanceBetweenMouseAndStar = linePosition - vector;
		distanceBetweenMouseAndStar.z = 0;
		
		return distanceBetweenMouseAndStar.magnitude;
	}
	
	/// <summary>
	/// Marks the dot being left and the reached dot, plays the sound of the dot being left (before
	/// AddDot changes _dot), then flags the new next dot.
	/// </summary>
	private void CheckDot() {
		_instatiatedStarController[_levelsSequence[_currentLevelIndex]][_dot].SetCompleteWithoutPulse();
		_instatiatedStarController[_levelsSequence[_currentLevelIndex]][GetNextDot()].SetCompleteWithPulse();
		if(AudioManager.Instance != null) {
			AudioManager.Instance.Play(_currentLevel.Dots[_dot].SoundName, false);
		}
		//next dot becomes the current dot
		AddDot();
		_instatiatedStarController[_levelsSequence[_currentLevelIndex]][GetNextDot()].SetNext();
	}
	
	/// <summary>
	/// Advances _dot with wrap-around. With 5 dots, stepping from 3 to 4 sets _lastDot, after which
	/// GetNextDot returns 0.
	/// </summary>
	private void AddDot() {
		if(_dot == _currentLevel.Dots.Length - 1) {
			_dot = 0;
		}
		else {
			_dot++;
		}	
		
		if(_dot == _currentLevel.Dots.Length - 1) {
			_lastDot = true;
		}
	}
	
	/// <summary>
	/// Returns the dot after _dot, wrapping the last index to 0, without changing _dot.
	/// </summary>
	private int GetNextDot() {
		if(_dot == _currentLevel.Dots.Length - 1) {
			return 0;
		}
		
		return _dot + 1;	
	}
	
	/// <summary>
	/// Runs two timed phases driven by Time.deltaTime. First the stars fade from alpha 1 to 0 over
	/// 1.5 s, then they are reset to alpha 1 and hidden. Next the picture fades in while the line
	/// fades out over 2 s. The picture's animation is then released and Play is called on the image
	/// controller, and the navigation buttons are unblocked.
	/// </summary>
	IEnumerator FinishLevel() {
		if(AudioManager.Instance != null) {
			AudioManager.Instance.Play(_currentLevel.Dots[_dot].SoundName, false);
		}
		_levelAnimationFinished = false;
		_currentLevel.Completed = true;
		_finishedLevels++;
		
		LogLevelChanged(_finishedLevels.ToString());
		
		_instatiatedStarController[_levelsSequence[_currentLevelIndex]][_dot].SetCompleteWithoutPulse();
		_instatiatedStarController[_levelsSequence[_currentLevelIndex]][GetNextDot()].SetCompleteWithoutPulse();
		float currentTime = 0f;
		float _hideStarsTime = 1.5f;
		while(currentTime < _hideStarsTime) {
			
			foreach(ConnectDotsStarController starController in 
					_instatiatedStarController[_levelsSequence[_currentLevelIndex]]) {
				starController.SetAlpha(1.0f - ((currentTime)/_hideStarsTime));
			}
			
			currentTime += Time.deltaTime;
			yield return null;
		}
		
		foreach(ConnectDotsStarController starController in 
				_instatiatedStarController[_levelsSequence[_currentLevelIndex]]) {
			starController.SetAlpha(1.0f);
			starController.gameObject.ForceSetActive(false);
		}
		
		// play sound
		if(AudioManager.Instance != null) {
			AudioManager.Instance.Play("DrawingFinish", false);
		}
		
		_currentLevel.ConnectDotsImageController.gameObject.ForceSetActive(true);
	
		currentTime = 0f;
		float _showLevelImageTime = 2.0f;
		Color aplha = Color.white;
		
		// Fake the click without actually clicking
		_currentLevel.ConnectDotsImageController.GetComponent<Animation>().Play();
		// Iterating the Animation component yields its states. Speed 0 holds each clip where Play
		// started it during the fade, and speed 1 later lets it run.
		foreach (AnimationState state in _currentLevel.ConnectDotsImageController.GetComponent<Animation>()) {
			state.speed = 0.0f;
		}
		// Replace the image
		while(currentTime < _showLevelImageTime) {
			_currentLevel.ConnectDotsImageController.Image01Sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.0f + (currentTime/_showLevelImageTime));
			line.SetColor(new Color(1.0f,1.0f,1.0f,1.0f -currentTime/_showLevelImageTime));
			aplha.a = 1.0f -currentTime/_showLevelImageTime;
			
			currentTime += Time.deltaTime;
			yield return null;
		}
		// Let the image animation play
		foreach (AnimationState state in _currentLevel.ConnectDotsImageController.GetComponent<Animation>()) {
			state.speed = 1.0f;
		}
		_currentLevel.ConnectDotsImageController.Play();
		_levelAnimationFinished = true;
	}
	
	private void BackwardLevel() {
		// Ignores the press while a completion animation or a slide is running.
		if(_levelAnimationFinished && _levelTransitionFinished) {			
			StartCoroutine(ChangeLevelBackward());
		}
	}
	
	private void ForwardLevel() {
		if(_levelAnimationFinished && _levelTransitionFinished) {		
			StartCoroutine(ChangeLevelForward());
		}
	}
	
	/// <summary>
	/// Places the previous level at x -3 and slides it right to x 0. The outgoing level and any
	/// drawn line move by the same step each frame.
	/// </summary>
	IEnumerator ChangeLevelBackward() {
		_levelTransitionFinished = false;
		InitLevel();
		
		ConnectDotsLevel previousLevel = _currentLevel;

		_currentLevel = GetBackwardLevel();
		
		_currentLevel.gameObject.ForceSetActive(true);
		
		_currentLevel.transform.position = new Vector3(-3.0f, _currentLevel.transform.position.y, _currentLevel.transform.position.z);
	
		if(_currentLevel.Completed) {
			_currentLevel.ConnectDotsImageController.gameObject.ForceSetActive(true);
			_currentLevel.ConnectDotsImageController.GetComponent<Animation>().Play();
			foreach(ConnectDotsStarController starController in 
					_instatiatedStarController[_levelsSequence[_currentLevelIndex]]) {
				starController.gameObject.ForceSetActive(false);
			}
		}
		else {
			_currentLevel.ConnectDotsImageController.gameObject.ForceSetActive(false);
			InitStars(false);
		}		
		
		float x0 = _currentLevel.transform.position.x;
		float x1 = 0f;
		
		while(_currentLevel.transform.position.x < 0f) {
			//tempo assumindo 60fps
			float t = ((_currentLevel.transform.position.x - x0) / (x1 - x0));
			float speed = (0.05f * _levelAnimationCurve.Evaluate(t));
			
			// Clamps at exactly 0 so the loop condition ends the slide.
			if(_currentLevel.transform.position.x + speed > 0) {
				_currentLevel.transform.position = new Vector3(0, _currentLevel.transform.position.y, _currentLevel.transform.position.z);
			}
			else {
				_currentLevel.transform.position = new Vector3(_currentLevel.transform.position.x + speed, _currentLevel.transform.position.y, _currentLevel.transform.position.z);
			}
			
			// Shifts points 0..lineIndex with the outgoing level, so the line leaves with its
			// level.
			if(lineIndex > 0) {
				for(int i = 0 ; i < lineIndex+1 ; i++) {
					linePoints[i] = new Vector3(linePoints[i].x + speed, linePoints[i].y, linePoints[i].z);
				}	
				line.minDrawIndex = 0;
				line.maxDrawIndex = lineIndex;
				line.Draw3D();
			}
			previousLevel.transform.position = new Vector3(previousLevel.transform.position.x + speed, previousLevel.transform.position.y, previousLevel.transform.position.z);
			
			yield return null;
		} 
		
		// Once the slide ends, the line and every drawing index are reset for the new level.
		line.ZeroPoints();
		line.minDrawIndex = 0;
		line.maxDrawIndex = maxPoints - 1;
		line.Draw3D();
	
		canDraw = true;
	
		lineIndex = 0;
		checkDotIndex = 0;
	
		line.SetColor(new Color(1.0f,1.0f,1.0f,1.0f));
		
		// The outgoing level is parked at x 3 and hidden; both slide directions park it there.
		previousLevel.transform.position = new Vector3(3.0f, previousLevel.transform.position.y, previousLevel.transform.position.z);
	 	previousLevel.gameObject.ForceSetActive(false);
		
		if(!_currentLevel.Completed) {
			// A level not yet completed gets dot 0 marked after 0.1 s.
			StartCoroutine(InitFirstStars(0.1f));
		}
		
		_levelTransitionFinished = true;
	}
	
	/// <summary>
	/// Mirror of ChangeLevelBackward: the next level starts at x 3 and slides left. Here t = (3 -
	/// x) / 3, so x 1.5 gives 0.5.
	/// </summary>
	IEnumerator ChangeLevelForward() {
		_levelTransitionFinished = false;
		InitLevel();
		
		ConnectDotsLevel previousLevel = _currentLevel;
		
		_currentLevel = GetForwardLevel();
		
		_currentLevel.gameObject.ForceSetActive(true);
		
		_currentLevel.transform.position = new Vector3(3.0f, _currentLevel.transform.position.y, _currentLevel.transform.position.z);
	
		if(_currentLevel.Completed) {
			_currentLevel.ConnectDotsImageController.gameObject.ForceSetActive(true);
			_currentLevel.ConnectDotsImageController.GetComponent<Animation>().Play();
			foreach(ConnectDotsStarController starController in 
					_instatiatedStarController[_levelsSequence[_currentLevelIndex]]) {
				starController.gameObject.ForceSetActive(false);
			}
		}
		else {
			_currentLevel.ConnectDotsImageController.gameObject.ForceSetActive(false);
			InitStars(false);
		}
		
		float x0 = _currentLevel.transform.position.x;
		float x1 = 0f;
		
		while(_currentLevel.transform.position.x > 0f) {
			//tempo assumindo 60fps
			float t = ((x0 - _currentLevel.transform.position.x) / (x0 - x1));
			float speed = (0.05f * _levelAnimationCurve.Evaluate(t));
			
			if(_currentLevel.transform.position.x - speed < 0) {
				_currentLevel.transform.position = new Vector3(0, _currentLevel.transform.position.y, _currentLevel.transform.position.z);
			}
			else {
				_currentLevel.transform.position = new Vector3(_currentLevel.transform.position.x - speed, _currentLevel.transform.position.y, _currentLevel.transform.position.z);
			}
			
			if(lineIndex > 0) {
				for(int i = 0 ; i < lineIndex+1 ; i++) {
					linePoints[i] = new Vector3(linePoints[i].x - speed, linePoints[i].y, linePoints[i].z);
				}	
				line.minDrawIndex = 0;
				line.maxDrawIndex = lineIndex;
				line.Draw3D();
			}
			previousLevel.transform.position = new Vector3(previousLevel.transform.position.x - speed, previousLevel.transform.position.y, previousLevel.transform.position.z);
			
			yield return null;
		} 
		
		line.ZeroPoints();
		line.minDrawIndex = 0;
		line.maxDrawIndex = maxPoints - 1;
		line.Draw3D();
	
		canDraw = true;
	
		lineIndex = 0;
		checkDotIndex = 0;
	
		line.SetColor(new Color(1.0f,1.0f,1.0f,1.0f));
		
		previousLevel.transform.position = new Vector3(3.0f, previousLevel.transform.position.y, previousLevel.transform.position.z);
	 	previousLevel.gameObject.ForceSetActive(false);
		
		if(!_currentLevel.Completed) {
			StartCoroutine(InitFirstStars(0.1f));
		}
		
		_levelTransitionFinished = true;
	}
	
	/// <summary>
	/// Wraps position 0 to the last position. _levels.Length equals the sequence length because
	/// GenerateLevelsSequence adds one entry per level.
	/// </summary>
	private ConnectDotsLevel GetBackwardLevel() {
		if(_currentLevelIndex == 0) {
			_currentLevelIndex = _levels.Length - 1;
		}
		else {
			_currentLevelIndex--;
		}
		
		return _levels[_levelsSequence[_currentLevelIndex]];
	}
	
	private ConnectDotsLevel GetForwardLevel() {
		if(_currentLevelIndex == _levels.Length - 1) {
			_currentLevelIndex = 0;
		}
		else {
			_currentLevelIndex++;
		}
		
		return _levels[_levelsSequence[_currentLevelIndex]];	
	}
	
	/// <summary>
	/// Builds a permutation of 0.._levels.Length-1 by drawing random indices and redrawing on
	/// duplicates. The star array is allocated only on the first call, so stars created earlier
	/// survive reactivation.
	/// </summary>
	private void GenerateLevelsSequence() {
		_levelsSequence = new List<int>();
		
		bool firstGenerate = false;
		
		if(_instatiatedStarController == null) {
			_instatiatedStarController = new ConnectDotsStarController[_levels.Length][];
			firstGenerate = true;
		}
		
		for(int i = 0 ; i < _levels.Length ; i++) {
			var ran = new System.Random();
			int randomNumber = 0;
			
			do {
				randomNumber = ran.Next(0, _levels.Length);
			}
			while(_levelsSequence.Contains(randomNumber));
		
			_levelsSequence.Add(randomNumber);
			
			if(firstGenerate) {
				_instatiatedStarController[randomNumber] = null;
			}
		}
	
		// Hardcoding to always put level 6 first.
		for(int i = 0 ; i < _levels.Length ; i++) {
			if(_levelsSequence[i] == 6) {
				int temporaryIndex = _levelsSequence[0];
				_levelsSequence[0] = 6;
				_levelsSequence[i] = temporaryIndex;
				break;
			}
		}
	}
	
	/// <summary>
	/// On a level's first visit, one star prefab instance is created per dot and parented to that
	/// dot's transform. On later visits the existing stars are reset with SetNormal instead.
	/// </summary>
	private void InitStars(bool initFirstStars) {
		if(_instatiatedStarController[_levelsSequence[_currentLevelIndex]] == null) {
			_instatiatedStarController[_levelsSequence[_currentLevelIndex]] = new ConnectDotsStarController[_currentLevel.Dots.Length];
			for(int i = 0 ; i < _currentLevel.Dots.Length ; i++) {
				GameObject starGameObject = GameObject.Instantiate(_starControllerPrefab.gameObject) as GameObject;
				starGameObject.transform.SetParentAndCopyTransform(_currentLevel.Dots[i].gameObject.transform);
				_instatiatedStarController[_levelsSequence[_currentLevelIndex]][i] = starGameObject.GetComponent<ConnectDotsStarController>();
			}
		}
		else {
			foreach(ConnectDotsStarController starController in 
					_instatiatedStarController[_levelsSequence[_currentLevelIndex]]) {
							starController.SetNormal();
			}
		}
		
		if(initFirstStars) {
			StartCoroutine(InitFirstStars(0.35f));
		}
	}
	
	/// <summary>
	/// Records the sequence position before the delay and marks stars only if the player is still
	/// on that level afterward. Dot 1 is flagged, so the level needs at least two dots.
	/// </summary>
	IEnumerator InitFirstStars(float time) {
		int currentLevelIndex = _currentLevelIndex;
		float currentTime = 0;
			while(currentTime < time) {
				currentTime += Time.deltaTime;
				yield return null;
			}
			
			// To avoid bug that came up once
			if(currentLevelIndex == _currentLevelIndex) {
				if(AudioManager.Instance != null) {
					AudioManager.Instance.Play("Star01", false);
				}
				_instatiatedStarController[_levelsSequence[_currentLevelIndex]][0].SetCompleteWithPulse();
				_instatiatedStarController[_levelsSequence[_currentLevelIndex]][1].SetNext();
			}
	}
	
	/// <summary>
	/// Resets dot progress only; the line and its indices are reset at the end of each slide.
	/// </summary>
	private void InitLevel() {
		_dot = 0;
		_finishLine = false;
		_lastDot = false;
	}
	
}
