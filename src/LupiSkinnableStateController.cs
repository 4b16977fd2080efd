/*
 * Runs an inspector-configured state machine over one Spine skeleton: each state lists idle
 * animations, the first being its main idle, and transitions naming a target state and the
 * animation leading there. Awake starts the initial state's main idle; each completed animation on
 * track 0 queues another random idle, and a click jumps to a random transition target by playing
 * its transition animation and then the target's main idle. _queuedAnimations counts completions
 * that should pass without queuing more.
 */
using UnityEngine;
using Spine.Unity;
using System;

/// <summary>
/// Used to control the Lupi action after a Click.
/// </summary>
public class LupiSkinnableStateController : InteractableItem
{

    [Serializable]
    public class LupiState {
        [SerializeField]
        private string _stateName;

        public string StateName { get { return _stateName; }}
        
        [Serializable]
        public class Transition {
            [SerializeField]
            private string _nextState;
            public string NextState { get { return _nextState; }}

            [SpineAnimation("", "")]
            [SerializeField]
            private string _transitionAnimation;
            public string TransitionAnimation { get { return _transitionAnimation; }}
        }

        [SpineAnimation("", "")]
        [SerializeField]
        private string[] _idleAnimation;
        public string[] IdleAnimation { get { return _idleAnimation; }}

        [SerializeField]
        private Transition[] _transitions;
        public Transition[] GetTransitions { get { return _transitions; }}

        [SerializeField]
        private int _timesToRepeatMainIdleAnimation;
        public int TimesToRepeatMainIdleAnimation { get { return _timesToRepeatMainIdleAnimation; }}


        public string GetMainIdleAnimation() {
            return _idleAnimation[0];
        }

        /// <summary>
        /// On hitting the excluded name the index moves one forward, wrapping to 0: with three
        /// idles and the excluded one at index 2, index 0 is returned. A single idle is returned
        /// even when excluded, and an empty array makes the indexing fail.
        /// </summary>
        public string GetRandomIdleAnimation(string excludeIdleAnimation = "") {
            var random = UnityEngine.Random.Range(0, _idleAnimation.Length);
            if (_idleAnimation[random] == excludeIdleAnimation) {
                random = random + 1 < _idleAnimation.Length ? random + 1 : 0;
            }
            
            return _idleAnimation[random];
        }
        
        public string GetNextRandomState() {
            return _transitions[UnityEngine.Random.Range(0, _transitions.Length)].NextState;
        }
        
        public string GetTransitionAnimationToState(string state) {
            foreach (var transition in _transitions) {
                if (transition.NextState == state) {
                    return transition.TransitionAnimation;
                }
            }
            return string.Empty;
        }
    }

    [SerializeField]
    private string _initialState;
    [SerializeField]
    private LupiState[] _lupiAnimationStates;

    private string _currentState;

    private SkeletonAnimation _skeletonAnimation;
    private string _transitionAnimation;
    // Queued animations on track 0 that have not started yet.
    private int _queuedAnimations;

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    void Awake()
    {
        _skeletonAnimation = GetComponent<SkeletonAnimation>();
        _skeletonAnimation.state.Complete += AnimationEnded;
        
        _currentState = _initialState;
        var currentLupiState = GetLupiState(_currentState);
        _skeletonAnimation.state.SetAnimation(0, currentLupiState.GetMainIdleAnimation(), true);
    }

    void AnimationEnded (Spine.AnimationState state, int trackIndex, int loopCount)
    {
        // Completions already accounted for are only counted down, so repeats and transitions
        // queued earlier play out before a new idle is chosen.
        if (_queuedAnimations > 0) {
            _queuedAnimations--;
            return;
        }

        LupiState currentLupiState = GetLupiState(_currentState);
        var currentAnimationName = _skeletonAnimation.state.GetCurrent(0).Animation.Name;

        var randomIdleAnimation = currentLupiState.GetRandomIdleAnimation(currentAnimationName);
        _skeletonAnimation.state.AddAnimation(0, randomIdleAnimation, false, 0f);

        // Example: with TimesToRepeatMainIdleAnimation 2, choosing the main idle queues it three
        // times and sets the count to 2, so the first two of those completions return early and
        // the third picks the next idle.
        if (randomIdleAnimation.Equals(currentLupiState.GetMainIdleAnimation()) && currentLupiState.TimesToRepeatMainIdleAnimation > 0) {
            for(int i = 0; i < currentLupiState.TimesToRepeatMainIdleAnimation; i++) {
                _skeletonAnimation.state.AddAnimation(0, randomIdleAnimation, false, 0f);
                _queuedAnimations++;
            }
        }
    }

    /// <summary>
    /// Animates the Lupi using Spine.
    /// </summary>
    private void OnClick()
    {
        LogInteraction();

        // _transitionAnimation is null until the first state change, so the first click is always
        // accepted; later clicks are ignored while the last transition animation is still playing.
        bool readyToStartTransition = _skeletonAnimation.state.GetCurrent(0) == null || !_skeletonAnimation.state.GetCurrent(0).Animation.Name.Equals(_transitionAnimation);
        if (readyToStartTransition) 
        {   
            LupiState currentLupiState = GetLupiState(_currentState);
            ChangeState(currentLupiState.GetNextRandomState());
        }
    }

    private void ChangeState(string nextState)
    {
        LupiState currentLupiState = GetLupiState(_currentState);
        _transitionAnimation = currentLupiState.GetTransitionAnimationToState(nextState);
        _skeletonAnimation.state.SetAnimation(0, _transitionAnimation, false);
        
        _currentState = nextState;
        currentLupiState = GetLupiState(_currentState);
        _skeletonAnimation.state.AddAnimation(0, currentLupiState.GetMainIdleAnimation(), false, 0f);
        // Assigned rather than incremented: SetAnimation drops idles queued before, so exactly one
        // completion, the transition's own, is left to skip before the new main idle's end picks
        // the next idle.
        _queuedAnimations = 1;
    }

    private LupiState GetLupiState(string stateName)
    {
        foreach (var state in _lupiAnimationStates)
        {
            if (state.StateName == _currentState) return state;
        }
        return null;
    }
}
