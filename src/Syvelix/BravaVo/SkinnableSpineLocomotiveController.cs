/*
 * Controls a locomotive skeleton's lights. Awake places each configured object into its named slot
 * as a GameObjectAttachment and sets every double-state slot to its State2 attachment, which is
 * the lights-off look. Night turns the lights on with State1 and day turns them off. A click
 * toggles them and plays an on or off sound. All three paths go through TurnLight, which tracks
 * the current state in _lightOn.
 */
using UnityEngine;
using Spine;

namespace Syvelix.BravaVo
{
    public class SkinnableSpineLocomotiveController : InteractableItem, IDayCycleListener
    {
        public ObjectSlotPair[] _slotObjects;
        public DoubleStateAttachments[] _doubleStateElements;
        
        private SkeletonAnimation _skeletonAnimation;
        private Slot _slot;
        private bool _lightOn;
    
        private void Awake()
        {
            _skeletonAnimation = GetComponent<SkeletonAnimation>();
            foreach (var slotObject in _slotObjects)
            {
                // The slot must exist, because the result is used without a null check. _slot
                // keeps only the last slot found.
                _slot = _skeletonAnimation.skeleton.FindSlot(slotObject.SlotName);
                _slot.Attachment = new GameObjectAttachment(slotObject.SlotObject, slotObject.SlotObject.name);
            }
            
            _lightOn = false;
            foreach (var element in _doubleStateElements)
            {
				_skeletonAnimation.skeleton.SetAttachment(element.SlotName, element.State2);
            }
        }
        
        private void OnEnable()
        {
            DayCycleManager.RegisterWorldTimeListener(this);
        }
        private void OnDisable()
        {
            DayCycleManager.UnregisterWorldTimeListener(this);
        }

        public void HandleDay()
        {
            TurnLight(false);
        }

        public void HandleNight()
        {
            TurnLight(true);
        }

        private void TurnLight(bool on)
        {
            // Attachments change only on a real state change, so repeated day or night callbacks
            // do nothing.
            if (on && !_lightOn)
            {
                _lightOn = true;
                foreach (var element in _doubleStateElements)
                {
					_skeletonAnimation.skeleton.SetAttachment(element.SlotName, element.State1);
                }
            }
            else if(!on && _lightOn)
            {
                _lightOn = false;
                foreach (var element in _doubleStateElements)
                {
					_skeletonAnimation.skeleton.SetAttachment(element.SlotName, element.State2);
                }
            }
        }
        
        private void OnClick()
        {
            LogInteraction();
            
            // A click's choice lasts until the next day or night callback.
            if(_lightOn)
            {
                TurnLight(false);
                AudioManager.Instance.Play("TrainLightOff", false);
            }
            else
            {
                TurnLight(true);
                AudioManager.Instance.Play("TrainLightOn", false);
            }
        }
    }
}
