/*
 * A memory-game card whose state is driven by its MemoryCardAnimator. StartAnimation sets the card
 * to Animating, Update forwards each frame to the animator while in that state, and the animator
 * calls back AnimationEnded with the card's new face state. A press on a face-down card flips it
 * up only when CanFlipCard allows, firing TouchNotification first, and a finished flip-up reports
 * the card through FlipNotification. Reset, or an end state of None, returns the card to the start
 * position computed in Awake and its starting rotation and scale.
 */
using UnityEngine;
using System;

public class MemoryCard : MonoBehaviour 
{
    public GameObject _textureHolder;
    public SpriteRenderer _frontTexture;
    private MemoryCardAnimator _animator;

    public enum CardState
    {
        FaceUp, 
        FaceDown,
        Animating,
        None
    }
    private CardState _state = CardState.None;
    public CardState State
    {
        get { return _state; }
    }

    /// <summary>
    /// These three callbacks are invoked with no null check, so the owner must set them before the
    /// card is pressed or flips up.
    /// </summary>
    public Func<bool> CanFlipCard;
    public Action TouchNotification;
    public Action<MemoryCard> FlipNotification;

    private float _width = 580;
    public float Width
    {
        get { return _width; }
    }
    private float _height = 580;
    public float Height
    {
        get { return _height; }
    }

    private int _identifier;
    public int Identifier
    {
        get { return _identifier; }
    }

    private Vector3 _originalPosition;
    public Vector3 OriginalPosition
    {
        get { return _originalPosition; }
    }
    
    private Vector3 _inGamePosition = new Vector3 (0, 0, 0);
    public Vector3 InGamePosition
    {
        get { return _inGamePosition; }
        set { _inGamePosition = value; }
    }

    private Quaternion _originalRotation;

    void Awake()
    {
        _animator = GetComponent<MemoryCardAnimator>();
        _animator.AnimationEnded = AnimationEnded;
        // The start position keeps the scene x and z multiplied by the minigame scale but sets y
        // to minus the screen base height times that scale; PickingUp moves the card back here.
        _originalPosition = new Vector3(gameObject.transform.position.x * Syvelix.BravaVo.ScreenUtils.MINIGAME_SCALE, -Syvelix.BravaVo.ScreenUtils.Instance.BaseHeight * Syvelix.BravaVo.ScreenUtils.MINIGAME_SCALE,
                    gameObject.transform.position.z * Syvelix.BravaVo.ScreenUtils.MINIGAME_SCALE);
        _originalRotation = gameObject.transform.rotation;
    }

    void OnPress(bool isDown)
    {
        if (isDown) 
        {
            // CanFlipCard is asked first, then only a FaceDown card flips, so presses on
            // Animating, FaceUp or None cards do nothing.
            if (CanFlipCard()) {
                if (_state == CardState.FaceDown) {
                    TouchNotification();
                    StartAnimation(MemoryCardAnimator.AnimatorState.FlippingUp);
                }
            }
        }
    }

    void Update()
    {
        switch (_state) 
        {
            case CardState.Animating:
                // Only the Animating state advances the animator; FaceUp, FaceDown and None cards
                // stay still.
                _animator.UpdateAnimation(this);
                break;
        }
    }

    public void Reset()
    {
        _state = CardState.None;
        _animator.ChangeState(MemoryCardAnimator.AnimatorState.None);
        gameObject.transform.position = _originalPosition;
        gameObject.transform.rotation = _originalRotation;
        _textureHolder.transform.rotation = _originalRotation;
        SetScale(1.0f);
    }

    /// <summary>
    /// Cards match by the identifier given in SetSprite, not by object, so two cards set with the
    /// same identifier form a pair.
    /// </summary>
    public bool IsEqualTo(MemoryCard card)
    {
        return _identifier == card.Identifier;
    }

    public void SetSprite(int identifier, Sprite sprite)
    {
        _identifier = identifier;
        _frontTexture.sprite = sprite;
    }

    public void SetScale(float scale)
    {
        gameObject.transform.localScale = new Vector3(scale, scale, 1);
    }

    public void StartAnimation(MemoryCardAnimator.AnimatorState state)
    {
        _state = CardState.Animating;
        _animator.ChangeState(state);
    }

    /// <summary>
    /// The animator's state is read before it is cleared below, which is how a FaceUp result from
    /// FlippingUp is told apart; endings from EnteringInGame and FlippingDown only update _state.
    /// </summary>
    public void AnimationEnded (CardState state)
    {
        _state = state;
        if (state == CardState.None)
        {
            Reset();
        }
        else if(_animator.State == MemoryCardAnimator.AnimatorState.FlippingUp)
        {
            FlipNotification(this);
        }
            
        // After this the Executing…Animation queries return false, and the animator's timer is
        // zero for the next StartAnimation.
        _animator.ChangeState(MemoryCardAnimator.AnimatorState.None);
    }

    public bool ExecutingEnterInGameAnimation()
    {
        return _animator.State == MemoryCardAnimator.AnimatorState.EnteringInGame;
    }

    /// <summary>
    /// Mismatching hands over to FlippingDown inside the animator, so both count as one mismatch
    /// sequence until the card is face down again.
    /// </summary>
    public bool ExecutingMismatchingAnimation()
    {
        return _animator.State == MemoryCardAnimator.AnimatorState.Mismatching 
            || _animator.State == MemoryCardAnimator.AnimatorState.FlippingDown;
    }

}
