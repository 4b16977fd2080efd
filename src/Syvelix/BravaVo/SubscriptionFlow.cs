/*
 * Base for subscription flows: Start begins, callbacks report success or failure.
 */
using System;

namespace Syvelix.BravaVo
{
    public abstract class SubscriptionFlow
    {
        public Action successEvent;
        public Action<string> failEvent;

        public abstract void Start();
    }
}
