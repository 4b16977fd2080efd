/*
 * Bundles an event name, optional string parameters and a type mask so the event can be sent later
 * through the analytics manager.
 */
using System.Collections.Generic;
using Syvelix.Logs;

namespace Syvelix.BravaVo
{
    public class AnalyticsEvent
    {
        protected string                      _name;

        protected Dictionary<string, string>  _parameters;

        protected int                         _typeMask;

        public AnalyticsEvent (string name, Dictionary<string, string> parameters, int typeMask)
        {
            this._name = name;
            this._parameters = parameters;
            this._typeMask = typeMask;
        }

        public void Log ()
        {
            // A null parameter dictionary selects the manager's overload without parameters; the
            // type mask is forwarded either way.
            if(_parameters == null)
            {
                AnalyticsManager.Instance.LogEvent (this._name, this._typeMask);    
            }
            else
            {
                AnalyticsManager.Instance.LogEvent (this._name, this._parameters, this._typeMask, false);
            }
        }
    }
}
