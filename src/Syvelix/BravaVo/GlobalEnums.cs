/*
 * Two serializable holders for inspector data: ObjectSlotPair pairs a GameObject with a slot name,
 * and DoubleStateAttachments gives one slot name two strings, State1 and State2.
 */
namespace Syvelix.BravaVo
{
    [System.Serializable]
    public class ObjectSlotPair
    {
        /// <summary>
        /// The public fields are what Unity serializes and edits; the properties only read them
        /// back.
        /// </summary>
        public UnityEngine.GameObject _slotObject;
        public string _slotName;

        public UnityEngine.GameObject SlotObject
        {
            get
            {
                return _slotObject;
            }
        }

        public string SlotName
        {
            get
            {
                return _slotName;
            }
        }
    }

    [System.Serializable]
    public class DoubleStateAttachments
    {
        public string _slotName;
        public string _state1;
        public string _state2;

        public string SlotName
        {
            get
            {
                return _slotName;
            }
        }

        public string State1
        {
            get
            {
                return _state1;
            }
        }

        public string State2
        {
            get
            {
                return _state2;
            }
        }
    }
}
