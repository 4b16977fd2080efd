/*
 * Adds pin-code success, failure and finish callbacks to the restore flow, and leaves pin-code
 * result handling to subclasses.
 */
using UnityEngine;

namespace Syvelix.BravaVo
{
    public abstract class RestoreByPinCodeFlow : RestoreFlow
    {
        public System.Action<string> successPinCodeEvent;
        public System.Action<string> failPinCodeEvent;
        public System.Action finishEvent;

        public abstract void OnSubscribeByPinCodeSuccess();

        public abstract void OnSubscribeByPinCodeError(string error);
    }
}
