/*
 * Drives a three-two-one countdown built from tweens and sounds. StartCountDown marks the carousel
 * busy, blocks input, fades the key balls in and plays the "3" scale tween with its sound. The
 * Number…Edned methods each handle one step: a scale step starts that number's fade and hides the
 * balls, and a fade step starts the next number with its sound and shows the balls again. The
 * final "1" fade step releases input and starts the song on PianoHeroController, so that property
 * must be set before the countdown reaches its end. Reset stops and rewinds all six number tweens
 * and hides the balls.
 */
using UnityEngine;

public class CountDownAnimationController : MonoBehaviour {

	public CarouselController _carouselController;
	public GameObject _inputBlocker;
	public TweenScale _number3Scale;
	public TweenAlpha _number3Alpha;
	public TweenScale _number2Scale;
	public TweenAlpha _number2Alpha;
	public TweenScale _number1Scale;
	public TweenAlpha _number1Alpha;
	public TweenAlpha[] _keyBallsAlphas;
	
	/// <summary>
	/// Set by PianoHeroMusicController.Start; Number1AlphaEdned calls StartSong on it, so it must
	/// be assigned before the countdown finishes.
	/// </summary>
	private PianoHeroMusicController _pianoHeroController;
    public PianoHeroMusicController PianoHeroController
    {
        get{return _pianoHeroController;}
        set{_pianoHeroController = value;}
    }
    /// <summary>
    /// Enabling the object clears the blocker even if a countdown was under way when it was
    /// disabled.
    /// </summary>
    public void OnEnable()
	{
        _inputBlocker.ForceSetActive(false);
	}

    /// <summary>
    /// Marks the countdown as running and blocks input without starting any tween, which covers the
    /// time the song intro plays before PlayNewSong calls StartCountDown.
    /// </summary>
    public void BlockInput()
    {
        _carouselController.CountDownOnGoing = true;
		_inputBlocker.ForceSetActive(true);
    }

	public void StartCountDown()
	{
		_carouselController.CountDownOnGoing = true;
        _inputBlocker.ForceSetActive(true);
		ShowKeyBalls();
		// The "3" fade is rewound here but is only played after the scale finishes, in
		// Number3ScaleEdned.
		_number3Alpha.ResetToBeginning();
		_number3Scale.ResetToBeginning();
		_number3Scale.Play(true);
		AudioManager.Instance.PlayWithDynamicAudioSource("Number03");
	}

	public void Reset()
	{
		_carouselController.CountDownOnGoing = false;
        _inputBlocker.ForceSetActive(false);
		// Each tween is disabled before being rewound so it stops advancing from wherever it was
		// interrupted.
		_number1Alpha.enabled = false;
		_number1Alpha.ResetToBeginning();
		_number2Alpha.enabled = false;
		_number2Alpha.ResetToBeginning();
		_number3Alpha.enabled = false;
		_number3Alpha.ResetToBeginning();
		
		_number1Scale.enabled = false;
		_number1Scale.ResetToBeginning();
		_number2Scale.enabled = false;
		_number2Scale.ResetToBeginning();
		_number3Scale.enabled = false;
		_number3Scale.ResetToBeginning();
		HideKeyBalls();
	}

	private void ShowKeyBalls()
	{
		foreach(TweenAlpha alpha in _keyBallsAlphas)
		{
			alpha.ResetToBeginning();
			alpha.Play(true);
		}
	}

	private void HideKeyBalls()
	{
		foreach(TweenAlpha alpha in _keyBallsAlphas)
		{
			// Plays the fade backwards instead of rewinding, so each ball fades out from whatever
			// alpha its fade-in reached.
			alpha.Play(false);
		}
	}

	public void Number3ScaleEdned()
	{
		_number3Alpha.Play(true);
		HideKeyBalls();
	}

	public void Number3AlphaEdned()
	{
		_number2Scale.ResetToBeginning();
		_number2Alpha.ResetToBeginning();
		_number2Scale.Play(true);
		AudioManager.Instance.PlayWithDynamicAudioSource("Number02");
		ShowKeyBalls();
	}

	public void Number2ScaleEdned()
	{
		_number2Alpha.Play(true);
		HideKeyBalls();
	}

	public void Number2AlphaEdned()
	{
		_number1Scale.ResetToBeginning();
		_number1Alpha.ResetToBeginning();
		_number1Scale.Play(true);
		AudioManager.Instance.PlayWithDynamicAudioSource("Number01");
		ShowKeyBalls();
	}

	public void Number1ScaleEdned()
	{
		_number1Alpha.Play(true);
		HideKeyBalls();
	}

	public void Number1AlphaEdned()
	{
		// Last step: clears the carousel flag and the blocker, then StartSong moves the music
		// controller into its Playing state.
		_carouselController.CountDownOnGoing = false;
        _inputBlocker.ForceSetActive(false);
		_pianoHeroController.StartSong();
	}
}
