/*
 * Holds the per-frame animation steps for a MemoryCard, advanced only when the card calls
 * UpdateAnimation. ChangeState picks the step and zeroes the timer, and a zero timer marks a
 * step's first frame. Entering the game and picking up are eased moves driven by an AnimationCurve
 * over a set duration, while flipping up, flipping down and mismatching play named clips on the
 * Animation component and wait until it stops. Each step ends by calling AnimationEnded with the
 * card's new face state, except mismatching, which chains into flipping down.
 */
using UnityEngine;
using System;

public class MemoryCardAnimator : MonoBehaviour {

    public enum AnimatorState
    {
        EnteringInGame,
        FlippingDown,
        FlippingUp,
        Mismatching,
        PickingUp,
        None
    }
    private AnimatorState _state = AnimatorState.None;
    public AnimatorState State
    {
        get { return _state; }
    }

    private Vector3 _initialPosition = new Vector3(0, 0, 0);
    /// <summary>
    /// Only a starting value; the real start pose is captured on a step's first frame.
    /// </summary>
    private Quaternion _initialRotation = new Quaternion(0, 0, 0, 0);
    public Action<MemoryCard.CardState> AnimationEnded;
    private float _currentTime;

    public float _enterInGameTime;
    public AnimationCurve _enterInGameCurve;

    public float _pickUpTime;
    public AnimationCurve _pickUpCurve;
    
    public void ChangeState(AnimatorState state)
    {
        // Zeroing the timer is what makes the next step capture its start pose, or start its clip
        // and sound.
        _currentTime = 0;
        _state = state;
    }

    public void UpdateAnimation(MemoryCard card)
    {
        switch (_state)
        {
            case AnimatorState.EnteringInGame:
                EnterInGame(card.InGamePosition);
                break;
            case AnimatorState.FlippingUp:
                FlipUp();
                break;
            case AnimatorState.FlippingDown:
                FlipDown();
                break;
            case AnimatorState.Mismatching:
                Mismatch();
                break;
            case AnimatorState.PickingUp:
                PickUp(card.OriginalPosition);
                break;
            default:
                break;
        }
    }

    public void EnterInGame(Vector3 inGamePosition)
    {
        // The end check runs before the timer moves, so the frame after the timer reaches the
        // duration reports FaceDown instead of moving the card again.
        if (_currentTime >= _enterInGameTime)
        {
            AnimationEnded(MemoryCard.CardState.FaceDown);
        }
        else
        {
            if (_currentTime == 0)
            {
                _initialPosition = gameObject.transform.position;
                _initialRotation = gameObject.transform.rotation;
            }
            _currentTime += Time.deltaTime;
            // For example, a 0.5 s duration with the timer at 0.25 evaluates the curve at 0.5, and
            // the result blends from the captured pose toward identity rotation and the card's
            // InGamePosition.
            float parameter = _enterInGameCurve.Evaluate(_currentTime / _enterInGameTime);
            gameObject.transform.rotation = Quaternion.Slerp(_initialRotation, Quaternion.identity, parameter);
            gameObject.transform.position = Vector3.Lerp(_initialPosition, inGamePosition, parameter);
        }
    }

    private void FlipUp()
    {
        // On the first frame the clip has not started, so the zero-timer test stops the step
        // ending before Play is called; after that the step lasts until isPlaying turns false, and
        // the timer serves only as a first-frame flag.
        if (_currentTime == 0 || gameObject.GetComponent<Animation>().isPlaying)
        {
            if (_currentTime == 0)
            {
                // The sound is skipped when there is no AudioManager instance, but the clip still
                // plays.
                if (AudioManager.Instance != null)
                {
                    AudioManager.Instance.Play("Flip", false);
                }
                gameObject.GetComponent<Animation>().Play("FlipUp");
            }
            _currentTime += Time.deltaTime;
        }
        else
        {
            AnimationEnded(MemoryCard.CardState.FaceUp);
        }
    }

    private void FlipDown()
    {
        if (_currentTime == 0 || gameObject.GetComponent<Animation>().isPlaying)
        {
            if (_currentTime == 0)
            {
                if (AudioManager.Instance != null)
                {
                    AudioManager.Instance.Play("Flip", false);
                }
                gameObject.GetComponent<Animation>().Play("FlipDown");
            }
            _currentTime += Time.deltaTime;
        }
        else
        {
            AnimationEnded(MemoryCard.CardState.FaceDown);
        }
    }
  
    private void Mismatch()
    {
        if (_currentTime == 0 || gameObject.GetComponent<Animation>().isPlaying)
        {
            if (_currentTime == 0)
            {
                if (AudioManager.Instance != null)
                {
                    AudioManager.Instance.Play("Wrong", false);
                }
                gameObject.GetComponent<Animation>().Play("Mismatch");
            }
            _currentTime += Time.deltaTime;
        }
        else
        {
            // Mismatch never reports to the card; ChangeState zeroes the timer so the flip-down
            // clip and sound start next frame, and that step's end reports FaceDown.
            ChangeState(AnimatorState.FlippingDown);
        }
    }

    private void PickUp(Vector3 originalPosition)
    {
        if (_currentTime >= _pickUpTime)
        {
            // None makes MemoryCard.AnimationEnded call Reset, which snaps the card to its
            // original pose and scale.
            AnimationEnded(MemoryCard.CardState.None);
        }
        else
        {
            if (_currentTime == 0)
            {
                _initialPosition = gameObject.transform.position;
            }
            _currentTime += Time.deltaTime;
            float ratio = _pickUpCurve.Evaluate(_currentTime / _pickUpTime);
            // Same timing scheme as EnterInGame, but only the position is eased; rotation is left
            // for Reset.
            gameObject.transform.position = Vector3.Lerp(_initialPosition, originalPosition, ratio);
        }
    }
}
