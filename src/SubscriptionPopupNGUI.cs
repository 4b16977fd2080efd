/*
 * Shows a subscription offer popup with one, two or three purchase buttons. It slides the popup in
 * from below, waits for a choice, then slides or snaps it out. SetupPopup stores the action,
 * captures carrier restore data, runs the SetupTexts, SetupImages and SetupButtons hooks and
 * requests AnimationIn. After that, LateUpdate dispatches on _state every frame. _state and
 * _currentTime are shared by both animations and every button, and ChangeState accepts a new state
 * only from None or WaitInput, so requests made during an animation are refused. Each button,
 * close and restore handler ends in ClosePopupQuick or ClosePopupHandler, and AnimationOut calls
 * Close once its timer reaches the out duration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SubscriptionPopupNGUI : AbstractPopup, ISubscriptionPopup
    {
        /// <summary>
        /// Seconds elapsed in the current animation. ChangeState resets it to 0, and
        /// ClosePopupQuick forces it to 999.
        /// </summary>
        protected float _currentTime = 0f;
        public float _animationInTime = 1f;

        public AnimationCurve _animationInCurve;

        public float _animationOutTime = 1f;

        public AnimationCurve _animationOutCurve;

        /// <summary>
        /// Both are captured on the first AnimationIn step and reused in reverse by AnimationOut.
        /// </summary>
        private Vector3 _initialPosition = Vector3.zero;
        private Vector3 _finalPosition = Vector3.zero;

        public UIPanel _panel;

        public SubscriptionButton _tripleButton01;
        public SubscriptionButton _tripleButton02;
        public SubscriptionButton _tripleButton03;

        public SubscriptionButton _dualButton01;
        public SubscriptionButton _dualButton02;

        public SubscriptionButton _singleButton;
        
        public Clickable _closeButton;
        public Clickable _clickHere;

        public GameObject _singleButtonGroup;
        public GameObject _dualButtonGroup;
        public GameObject _tripleButtonGroup;

        /// <summary>
        /// Set by SetupPopup and read by SetupButtons and every button callback, so SetupPopup must
        /// run before any of them.
        /// </summary>
        protected Syvelix.BravaVo.ShowSubscriptionPopupAction _showSubscriptionPopupAction;
        protected Syvelix.BravaVo.ScreenState _state = Syvelix.BravaVo.ScreenState.None;

        /// <summary>
        /// Copied from a carrier SubscriptionAction01 in SetupPopup and left unset otherwise.
        /// ClickHereCallback passes all three to RestoreFactory.
        /// </summary>
        protected string _carrierSku;
        protected List<string> _dddNineDigits;
        protected Syvelix.BravaVo.SubscriptionAction.SubscriptionPopupFlowTemplate _flowTemplate;
        
        protected bool _closeWhenClickOutside = false;
        protected bool _closeButtonEnabled = true;

        /// <summary>
        /// Starts fully transparent so nothing shows until AnimationIn sets alpha to 1 on its first
        /// step.
        /// </summary>
        private void Awake()
        {
            _panel.alpha = 0f;
        }

        public override IEnumerator Init()
        {
            yield return null;
        }

        public override IEnumerator Exit()
        {
            yield return null;
        }

        public virtual void AnimationIn()
        {
            // Once the timer reaches the duration, the popup starts accepting input. The panel
            // keeps the position from the previous frame's lerp.
            if (_currentTime >= _animationInTime){
                _state = Syvelix.BravaVo.ScreenState.WaitInput;
            }else{
                // The first step records the start at world y = -2 and the end at y = 0, keeping
                // the panel's current x and z.
                if(_currentTime == 0)
                {
                    _initialPosition = new Vector3(_panel.transform.position.x, -2, _panel.transform.position.z);
                    _finalPosition = new Vector3(_panel.transform.position.x, 0, _panel.transform.position.z);
                }

                _currentTime += Time.deltaTime;

                // Example: with _animationInTime 1 and 0.25 s elapsed, the curve is sampled at
                // 0.25. Vector3.Lerp clamps its factor to 0..1, so curve values outside that range
                // cannot push the panel past either end.
                var normalizedTime = _animationInCurve.Evaluate(_currentTime / _animationInTime);

                _panel.transform.position = Vector3.Lerp(_initialPosition, _finalPosition, normalizedTime);

                _panel.alpha = 1;
            }
        }

        public virtual void AnimationOut()
        {
            // Reached on the first frame after ClosePopupQuick, because _currentTime is 999, so a
            // quick close skips the slide entirely.
            if (_currentTime >= _animationOutTime)
            {
                _state = Syvelix.BravaVo.ScreenState.None;
                _panel.alpha = 0f;
                Close();
            }
            else
            {
                _currentTime += Time.deltaTime;

                var normalizedTime = _animationOutCurve.Evaluate(_currentTime / _animationOutTime);

                // Samples the out curve the same way as AnimationIn but lerps from the final
                // position back to the start, moving the panel down to y = -2.
                _panel.transform.position = Vector3.Lerp(_finalPosition, _initialPosition, normalizedTime);
            }
        }

        private void TrackSubscriptionClick(string text)
        { 
        }

        /// <summary>
        /// Acts only in WaitInput. It logs the button index, executes the action only when present
        /// and valid, and closes the popup either way.
        /// </summary>
        public virtual void Button01Callback()
        { 
            if (_state == Syvelix.BravaVo.ScreenState.WaitInput)
            {
                var parameters = new Dictionary<string, string>();
                parameters.Add("button", "1");
                AnalyticsManager.Instance.LogEvent("Subscription- Popup button clicked", parameters, 1, true);
    
                if (_showSubscriptionPopupAction.SubscriptionAction01 != null && _showSubscriptionPopupAction.SubscriptionAction01.IsValid()){
                    TrackSubscriptionClick(_showSubscriptionPopupAction.Button1.Text);
                    _showSubscriptionPopupAction.SubscriptionAction01.Execute();
                }

                ClosePopupQuick();
            }
        }
    
		public virtual void Button02Callback()
        { 
            if (_state == Syvelix.BravaVo.ScreenState.WaitInput)
            {
                var parameters = new Dictionary<string, string>();
                parameters.Add("button", "2");
                AnalyticsManager.Instance.LogEvent("Subscription- Popup button clicked", parameters, 1, true);

                if (_showSubscriptionPopupAction.SubscriptionAction02 != null && _showSubscriptionPopupAction.SubscriptionAction02.IsValid()){
                    TrackSubscriptionClick(_showSubscriptionPopupAction.Button2.Text);
                    _showSubscriptionPopupAction.SubscriptionAction02.Execute();
                }

                ClosePopupQuick();
            }
        }
    
        public virtual void Button03Callback()
        { 
            if (_state == Syvelix.BravaVo.ScreenState.WaitInput)
            {
                var parameters = new Dictionary<string, string>();
                parameters.Add("button", "3");
                AnalyticsManager.Instance.LogEvent("Subscription- Popup button clicked", parameters, 1, true);

                if (_showSubscriptionPopupAction.SubscriptionAction03 != null && _showSubscriptionPopupAction.SubscriptionAction03.IsValid()){
                    TrackSubscriptionClick(_showSubscriptionPopupAction.Button3.Text);
                    _showSubscriptionPopupAction.SubscriptionAction03.Execute();
                }

                ClosePopupQuick();
            }
        }

        /// <summary>
        /// While AnimationIn or AnimationOut is running the request is refused and false is
        /// returned, so the running animation finishes first.
        /// </summary>
        public bool ChangeState(Syvelix.BravaVo.ScreenState state)
        {
            if (_state == Syvelix.BravaVo.ScreenState.None || _state == Syvelix.BravaVo.ScreenState.WaitInput)
            {
                _state = state;
                _currentTime = 0f;
                return true;
            }
            else
            {
                return false;
            }
        }
    
        /// <summary>
        /// Builds the restore controller from the carrier data captured in SetupPopup. The
        /// factory's result is null-checked before Restore is called.
        /// </summary>
        public virtual void ClickHereCallback()
        {
            if (_state == Syvelix.BravaVo.ScreenState.WaitInput)
            {
                var restoreController = Syvelix.BravaVo.RestoreFactory.CreateRestoreController(_carrierSku, _dddNineDigits, _flowTemplate);

                if (restoreController != null)
                {
                    restoreController.Restore();
                }
                
                ClosePopupQuick();
            }
        }

        /// <summary>
        /// Clears the subscription origin, starts the timed slide-out and logs the close to Adjust
        /// and analytics. The events are logged even if ChangeState refuses the change.
        /// </summary>
        public void ClosePopupHandler()
        {
            Syvelix.BravaVo.SubscriptionUtils.ResetOrigin();
            ChangeState(Syvelix.BravaVo.ScreenState.AnimationOut);       
            AdjustPlugin.Instance.LogEvent(AdjustEvent.CLICK_CLOSE_BUTTON_IN_POPUP);
            AnalyticsManager.Instance.LogEvent("Subscription - Close Popup", 1);
        }

        /// <summary>
        /// Forcing the timer to 999 makes the next AnimationOut call close at once. If ChangeState
        /// is refused during AnimationIn, the 999 instead makes the next AnimationIn call switch to
        /// WaitInput.
        /// </summary>
        public void ClosePopupQuick()
        {
            ChangeState(Syvelix.BravaVo.ScreenState.AnimationOut);
            _currentTime = 999;
        }

        public virtual void SetupButtons()
        {
            var action = _showSubscriptionPopupAction;
    
            var buttons = new Syvelix.BravaVo.ShowSubscriptionPopupAction.Button[]{ action.Button1, action.Button2, action.Button3 };
            // Callback order matches button order, so the visual button at index i fires the
            // callback for action Button(i+1).
            Action[] callbacks = { Button01Callback, Button02Callback, Button03Callback };
            SubscriptionButton[] selectedButtons = { };

            _closeButtonEnabled = action.CloseEnabled;
            _closeWhenClickOutside = action.CloseWhenClickedOutside;

            // When enabled, a click outside the window through the wrapper runs the same handler
            // as the close button.
            if (_closeWhenClickOutside)
            {
                _wrapper.CloseWhenClickOutside = ClosePopupHandler;
            }

            // The layout depends on which of Button1..Button3 are set. Only the first gives the
            // single layout, the first two give the dual layout, and every other combination falls
            // through to the triple layout. Unused groups are hidden, and the chosen group keeps
            // whatever active state it already has.
            if (buttons[0] != null && buttons[1] == null && buttons[2] == null) 
            {
                if (_dualButtonGroup != null)
                {
                    _dualButtonGroup.SetActive(false);
                }
                
                if (_tripleButtonGroup != null)
                {
                    _tripleButtonGroup.SetActive(false);
                }
                
                selectedButtons = new SubscriptionButton[]{ _singleButton };
            } 
            else if (buttons[0] != null && buttons[1] != null && buttons[2] == null) 
            {
                if (_singleButtonGroup != null)
                {
                    _singleButtonGroup.SetActive(false);
                }
                
                if (_tripleButtonGroup != null)
                {
                    _tripleButtonGroup.SetActive(false);
                }
                
                selectedButtons = new SubscriptionButton[]{ _dualButton01, _dualButton02 };
            }
            else
            {
                if (_singleButtonGroup != null)
                {
                    _singleButtonGroup.SetActive(false);
                }
                
                if (_dualButtonGroup != null)
                {
                    _dualButtonGroup.SetActive(false);
                }
                
                selectedButtons = new SubscriptionButton[]{ _tripleButton01, _tripleButton02, _tripleButton03 };
            }
            
            // Copies text, price and slashed price from the action button at the same index and
            // binds that index's callback.
            for (int i = 0; i < selectedButtons.Length; ++i)
            {
                selectedButtons[i].SetButton(buttons[i].Text, buttons[i].Price, buttons[i].SlashedPrice);
                selectedButtons[i].MethodToCallOnClick = callbacks[i];
            }

            if (_closeButtonEnabled)
            {
                _closeButton.gameObject.SetActive(true);
            }
            else
            {
                _closeButton.gameObject.SetActive(false);
            }
            
            // The close handler is attached even when the button is hidden, so CloseEnabled
            // controls only the button's visibility.
            _closeButton.AddMethodToCallOnClick(ClosePopupHandler);
            
            if (_clickHere != null)
            {
                _clickHere.AddMethodToCallOnClick(ClickHereCallback);
            }

            // Runs after the standard bindings so subclasses can override or extend them.
            SetupCustomButtons();
        }
        
        public virtual void SetupCustomButtons()
        {
        }

        public virtual void SetupImages()
        {

        }
        
        public virtual void SetupPopup(Syvelix.BravaVo.ShowSubscriptionPopupAction action)
    	{
            _showSubscriptionPopupAction = action;

            // Only a carrier first action supplies restore data. For any other action the restore
            // link is hidden.
            if (_showSubscriptionPopupAction.SubscriptionAction01.IsCarrier())
            {
                var carrierSubscriptionAction = (Syvelix.BravaVo.CarrierSubscriptionAction)_showSubscriptionPopupAction.SubscriptionAction01;
                _carrierSku = carrierSubscriptionAction.CarrierSku;
                _dddNineDigits = carrierSubscriptionAction.DddNineDigits;
                _flowTemplate = carrierSubscriptionAction.FlowTemplate;
            }
            else if (_clickHere != null)
            {
                _clickHere.gameObject.SetActive(false);
            }

            // Texts, images and buttons are set up first, and the switch to AnimationIn comes
            // last, so input cannot be accepted before the buttons are bound.
            SetupTexts();
    	    SetupImages();
    	    SetupButtons();

    	    var parameters = new Dictionary<string, string>();
    	    parameters.Add("tela", Syvelix.BravaVo.SubscriptionUtils.GetStringOrigin());
    	    AnalyticsManager.Instance.LogEvent("Subscription - Show Popup", parameters, 1, true);
    	    ChangeState(Syvelix.BravaVo.ScreenState.AnimationIn);
    	}
    
    	public virtual void SetupTexts()
    	{
    	}

        /// <summary>
        /// Snaps the popup closed when the app resumes, not when it pauses.
        /// </summary>
        private void OnApplicationPause(bool pause){
				if(!pause){
					ClosePopupQuick();
				}
    	}
    
    	/// <summary>
    	/// Drives the state machine once per frame after all Update calls. None does nothing.
    	/// </summary>
    	private void LateUpdate() 
        {
            switch(_state)
            {
                case Syvelix.BravaVo.ScreenState.AnimationIn:
                    AnimationIn();
                    break;
                case Syvelix.BravaVo.ScreenState.AnimationOut:
                    AnimationOut();
                    break;
                case Syvelix.BravaVo.ScreenState.WaitInput:
                    // The escape key closes the popup only when the close button is enabled.
                    if (_closeButtonEnabled)
                    {
                        UpdateEscapeButton(ClosePopupHandler);
                    }
                    break;
            }
        }
    }
