/*
 * Base for restore flows: Start begins, subscribe outcomes arrive via overrides, results leave
 * through two callbacks.
 */
using System;

namespace Syvelix.BravaVo
{
    public abstract class RestoreFlow
    {
        public Action successEvent;
        public Action<string> failEvent;
        
        public abstract void Start();
        public abstract void OnSubscribeSuccess();
        public abstract void OnSubscribeError();
    }
}
