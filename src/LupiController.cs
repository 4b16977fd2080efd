/*
 * Animates a character. Every 5 to 7 seconds, once the world has started, Update plays a random
 * idle action, and a tap plays the whistle when PortabilityConstraints allows it.
 */
using UnityEngine;
using System;
using Syvelix.BravaVo;

public class LupiController : MonoBehaviour 
{
    private const string WhistleAnimationName = "Whistle";
    private const string LookingAnimationName = "Look";
    private const string BlinkAnimationName = "Blink";

    private const int MinActionTime = 5000;
    private const int MaxActionTime = 7000;

    /// <summary>
    /// This starts at DateTime's default value, so the first action fires on the first Update after
    /// the world starts.
    /// </summary>
    private DateTime _nextActionExecutionTime;

    private Animator _spriteAnimator;

    void Start() 
    {
        _spriteAnimator = GetComponent<Animator>();
    }

	void Update () 
    {
	    if(DateTime.Now > _nextActionExecutionTime && WorldManager.WorldStarted())
        {
            PlayRandomAction();
            // Integer Random.Range excludes the maximum, giving 5000 to 6999 milliseconds.
            _nextActionExecutionTime = DateTime.Now.AddMilliseconds(UnityEngine.Random.Range(MinActionTime, MaxActionTime));
        }
	}

    void Animate()
    {
        _spriteAnimator.SetTrigger(WhistleAnimationName);
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.Play("LupiWhistle");
        }
    }

    void OnClick()
    {
        if(PortabilityConstraints.CanIExecuteWhistle())
        {
            Animate();
        }
    }

    void PlayRandomAction()
    {
        // This yields 1 to 4. Blink takes two of the four values, so it fires half the time, while
        // look and the sound-only action get a quarter each.
        int value = UnityEngine.Random.Range(1, 5);

        switch(value)
        {
            case 1:
                _spriteAnimator.SetTrigger(LookingAnimationName);
                if (AudioManager.Instance != null)
                {
                    AudioManager.Instance.Play("LupiHumm");
                }
                break;
            case 2:
            case 3:
                _spriteAnimator.SetTrigger(BlinkAnimationName);
                break;
            case 4:
                if (AudioManager.Instance != null)
                {
                    AudioManager.Instance.Play("LupiAham");
                }
                break;
        }
    }

}
