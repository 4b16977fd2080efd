/*
 * Pop-up card that animates one animal. Setup loads its image and localized name, then ChangeState
 * to Showing starts a state machine that Update advances each frame. Showing slides the card from
 * its origin to the world origin along a curve, plays the animal's sound and waits in Playing. A
 * touch or the audio callback starts Hiding, which slides it back, stops the sound and returns to
 * None. ShowingUpdate and HidingUpdate receive the curve value each frame, so both must be
 * assigned before animating.
 */
using UnityEngine;
using System;
using Syvelix.BravaVo;

public class RealAnimalCard : MonoBehaviour, ILanguageChangeListener {

	#	region "Constant Variables"

	#	endregion

	#	region "Public Variables"
	public enum AnimatorState
	{
		Showing,
		Playing,
		Hiding,
		None,
	}

	public Action<float> ShowingUpdate;
	public Action<float> HidingUpdate;

	public UITexture _imageTexture;
	public UILabel _label; 

	#	endregion

	#	region "Private Variables"
	private AnimatorState _state = AnimatorState.None;

	private Vector3 _originPosition = new Vector3( 0.0f, 0.0f, 0.0f);
	private Vector3 _initialPosition = new Vector3( 0.0f, 0.0f, 0.0f);
	private float _currentTime = 0.0f;

	public float _showingTime;
	public AnimationCurve _showingCurve;
	public float _hidingTime;
	public AnimationCurve _hidingCurve;

	private string _name;
	private int _currentIdx;
	private string _idPlaying;
	

	//Assets
	private string _audioName;
	private string _imageName;
	private string _nameKey;
	#	endregion

	#	region "Unity"

	# region "ILanguageChangeListener"
	void ILanguageChangeListener.LanguageChanged()
	{
		SetLocalizedTexts();
	}
	#endregion

	public Vector3 OriginPosition
	{
		get {
			return _originPosition;
		}
		set {
			_originPosition = value;
		}
	}

	void Awake()
	{
		_state = AnimatorState.None;
	}

	void OnPress ( bool isDown )
	{
		if( isDown )
		{
			StartHide( _idPlaying );
		}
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
		switch( _state )
		{
		case AnimatorState.Showing:		Show();					break;
		case AnimatorState.Hiding:		Hide();					break;
		case AnimatorState.Playing:		Play();					break;
		}
	}
	
	#	endregion

	#	region "Setup"
	public void Setup( AnimalCard.AnimalAssets assets )
	{
		_audioName = assets.audioName;
		_imageName = assets.imageName;
		_nameKey = assets.nameKey;

		var imageName = _imageName;
		
		_imageTexture.mainTexture = (Texture2D)BundlesManager.Instance.AnimalsResource.Bundle.LoadAsset( imageName, typeof( Texture2D ) );

		// An empty or null name key hides the label and skips the lookup.
		if( string.IsNullOrEmpty( _nameKey ) == false )
		{
			_label.gameObject.SetActive( true );
			SetLocalizedTexts();
		}
		else
		{
			_label.gameObject.SetActive( false );
		}

		LocationProvider.Instance.RegisterLanguageChangeListener( this );
	}

	private void SetLocalizedTexts() 
	{
		_label.text = LocationProvider.Instance.GetString( _nameKey );
	}
	#	endregion
	
	#	region "Public Methods"
	public bool ChangeState( AnimatorState state )
	{
		// New states are accepted only from None or Playing, so a request during a slide is
		// refused and returns false; each accepted change restarts the timer.
		if( _state == AnimatorState.None || _state == AnimatorState.Playing )
		{
			_state = state;
			_currentTime = 0.0f;

			return true;
		}

		return false;
	}
	#	endregion
	
	
	#	region "Private Methods"
	private void Show()
	{
		if( _currentTime >= _showingTime )
		{
			if( AudioManager.Instance != null ) 
			{
				_idPlaying = _audioName;
				// StartHide is handed to the audio manager as a callback, so it can be called back
				// with the sound's id to start hiding.
				AudioManager.Instance.Play( _idPlaying, StartHide, false );
			}

			_state = AnimatorState.Playing;
		}
		else
		{
			// A zero timer marks the first frame of the slide, when the start point is captured.
			if( _currentTime == 0.0f )
			{
				_initialPosition = _originPosition;
			}
			
			_currentTime += Time.deltaTime;
			// The curve is sampled at elapsed over total time; with _showingTime 0.5, after 0.25 s
			// it is sampled at 0.5.
			float percent = _showingCurve.Evaluate( _currentTime / _showingTime );
			
			ShowingUpdate( percent );
			
			gameObject.transform.position = Vector3.Lerp( _initialPosition, new Vector3( 0, 0, 0 ), percent );
			// Local z is forced to 0 after the world-space lerp so the card stays on its parent's
			// plane.
			gameObject.transform.localPosition = new Vector3( gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, 0.0f );
		}
	}

	private void Hide()
	{
		if( _currentTime >= _hidingTime )
		{
			if( AudioManager.Instance != null ) 
			{
				AudioManager.Instance.Stop( _idPlaying );
			}

			_state = AnimatorState.None;
		}
		else
		{
			if( _currentTime == 0.0f )
			{
				_initialPosition = gameObject.transform.position;
			}
			
			_currentTime += Time.deltaTime;
			float percent = _hidingCurve.Evaluate( _currentTime / _hidingTime );
			
			HidingUpdate( percent );
			
			gameObject.transform.position = Vector3.Lerp( _initialPosition, _originPosition, percent );
			gameObject.transform.localPosition = new Vector3( gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, 0.0f );
		}	
	}

	private void Play()
	{

	}

	private void StartHide( string id )
	{
		if( _state == AnimatorState.Playing )
		{
			// A null playing id accepts any caller, covering the case where no audio manager
			// started a sound.
			if( _idPlaying == null || ( _idPlaying != null && _idPlaying.Equals( id ) ) )
			{
				ChangeState( AnimatorState.Hiding );
			}		
		}
	}
	
	#	endregion
}
