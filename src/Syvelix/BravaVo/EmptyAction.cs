/*
 * A no-op scenario action: it is always valid, and Execute only reports success.
 */
using UnityEngine;

namespace Syvelix.BravaVo {
    public class EmptyAction : ScenarioAction {

        public EmptyAction() {

        }

        public override bool IsValid() {
            return true;
        }

        public override bool Execute() {
            return true;
        }
    }

}
