/*
 * Drives the fish on a tap. It logs the interaction and plays a tap sound on every click. Only
 * while the track-0 animation is looping (idle) does it play a one-shot and queue the idle loop
 * back. That one-shot is a random normal animation, or the special animation once
 * _numberOfNormalAnimations normal ones have played.
 */
using System;
using UnityEngine;
using Spine;

public class ClassicFishTankController : InteractableItem
{
    public SkeletonAnimation _fishAnimation;
    public string[] _normalAnimations;
    public string _idleAnimationName = string.Empty;
    public string _specialAnimation;
    public int _numberOfNormalAnimations;
    private int _normalAnimationIndice;
    
    private void OnClick()
    {
        LogInteraction();

        // A one-shot animation does not loop, so taps during it change no animation but still play
        // the sound.
        if(_fishAnimation.state.GetCurrent(0).Loop && _normalAnimationIndice >= _numberOfNormalAnimations)
        {
             // The counter restarts, so with _numberOfNormalAnimations = 3 the special animation
             // plays on every fourth idle tap.
             _normalAnimationIndice = 0;
             _fishAnimation.state.SetAnimation (0, _specialAnimation, false);
             _fishAnimation.state.AddAnimation (0, _idleAnimationName, true, 0f);
        }
        else if(_fishAnimation.state.GetCurrent(0).Loop)
        {
            // The integer overload excludes the upper bound, so with 3 names the index is 0, 1 or
            // 2.
            int chosenAnimation = UnityEngine.Random.Range(0, _normalAnimations.Length);
            _fishAnimation.state.SetAnimation (0, _normalAnimations[chosenAnimation], false);
            _fishAnimation.state.AddAnimation (0, _idleAnimationName, true, 0f);
            _normalAnimationIndice++;
        }

        AudioManager.Instance.Play("AquariumTap");
    }

    void Start () {
    }
    void Update () {
    }
}
