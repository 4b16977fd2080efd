/*
 * Drives a Spine character that, once the world has started, plays a random action every five or
 * six seconds, and on a permitted click plays a one-shot click animation then idle, an optional
 * sound and the ActionOnClick callback. _mayDoRandomAction links the two paths: a permitted click
 * clears it and any completed animation sets it again.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using System;

/// <summary>
/// Used to control the Lupi action after a Click.
/// </summary>
public class LupiSkinnableController : InteractableItem
{
    private const int MinActionTime = 5;
    private const int MaxActionTime = 7;

    private float _currentTime = 0f;
    private float _timeToPlayAnimation;
    private bool _mayDoRandomAction = true;

    private SkeletonAnimation _skeletonAnimation;

    public string[] _randomAnimations;
    public string ClickActionAnimationName = "whistling";
    public string IdleAnimationName = "idle";
    public string _lupiSoundOnClick = string.Empty;

    public Action ActionOnClick;

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    void Awake()
    {
        _skeletonAnimation = GetComponent<SkeletonAnimation>();
        // MinActionTime and MaxActionTime are ints, so the integer overload with its exclusive
        // maximum gives a delay of 5 or 6 seconds, never 7.
        _timeToPlayAnimation = UnityEngine.Random.Range(MinActionTime, MaxActionTime);
        _skeletonAnimation.state.Complete += AnimationEnded;
    }

    void AnimationEnded (Spine.AnimationState state, int trackIndex, int loopCount)
    {
        _mayDoRandomAction = true;
    }

    /// <summary>
    /// Called once per update.
    /// </summary>
    void Update()
    {
        if (!WorldManager.WorldStarted())
        {
            return;
        }

        _currentTime += Time.deltaTime;

        // The timer keeps running while random actions are blocked, so an overdue action plays on
        // the first frame after the flag is restored.
        if (_currentTime > _timeToPlayAnimation && _mayDoRandomAction)
        {
            PlayRandomAction();
            _currentTime = 0f;
            _timeToPlayAnimation = UnityEngine.Random.Range(MinActionTime, MaxActionTime);
        }
    }

    /// <summary>
    /// Animates the Lupi using Spine.
    /// </summary>
    private void Animate()
    {
        // The click animation only starts when track 0 is empty or playing idle, so clicks during
        // another action change nothing but the flag set in OnClick.
        if (_skeletonAnimation.state.GetCurrent(0) == null || _skeletonAnimation.state.GetCurrent(0).Animation.Name.Equals(IdleAnimationName))
        {
            _skeletonAnimation.state.SetAnimation(0, ClickActionAnimationName, false);
            _skeletonAnimation.state.AddAnimation(0, IdleAnimationName, true, 0f);

            if (AudioManager.Instance != null && !string.IsNullOrEmpty(_lupiSoundOnClick))
            {
                AudioManager.Instance.Play(_lupiSoundOnClick, false);
            }

            ActionOnClick.Fire();
        }
    }

    /// <summary>
    /// Logs an interaction upon a User performed click.
    /// Checks Portability Constraints and animates Lupi.
    /// </summary>
    private void OnClick()
    {
        LogInteraction();

        if (Syvelix.BravaVo.PortabilityConstraints.CanIExecuteWhistle())
        {
            _mayDoRandomAction = false;
            Animate();
        }
    }

    /// <summary>
    /// Plays a random animation.
    /// </summary>
    private void PlayRandomAction()
    {
        // Picks from Length + 1 outcomes: with 3 animations, 0 to 2 play that animation then idle
        // and 3 plays a fixed sound instead, each with chance 1/4. An empty array always takes the
        // sound path.
        var randomAction = UnityEngine.Random.Range(0, _randomAnimations.Length + 1);
        if (randomAction < _randomAnimations.Length)
        {
            _skeletonAnimation.state.SetAnimation(0, _randomAnimations[randomAction], false);
            _skeletonAnimation.state.AddAnimation(0, IdleAnimationName, true, 0f);
        }
        else
        {
            randomAction -= _randomAnimations.Length;
            switch (randomAction)
            {
                case 0:
                    if (AudioManager.Instance != null)
                    {
                        AudioManager.Instance.Play("LupiAham", false);
                    }
                break;
            }
        }
    }
}
