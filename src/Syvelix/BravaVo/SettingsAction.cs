/*
 * Loads the world scene and then shows a parental gate popup whose callback opens the settings
 * screen, provided no window is pending and no scenario conflicts.
 */
using System.Collections;

namespace Syvelix.BravaVo
{
    public  class SettingsAction : UrlSchemeAction
    {
        public SettingsAction(System.Uri uriAddress, bool launch) : base(uriAddress, launch)
        {
            _type = ActionType.Playground;
        }

        public override bool CanExecute()
        {
            return HasNoPendingWindow() && HasNoScenarioConflict();
        }

        public override IEnumerator Execute()
        {
            if (CanExecute())
            {
                SceneManager.Instance.LoadScene(SceneData.SceneCategory.World, true);
                // ShowSettingsScreen is passed as a delegate, not called, so settings appear only
                // through the gate popup.
                WindowsManager.Instance.ShowParentalGateOrangePopup(WindowsManager.Instance.ShowSettingsScreen);
            }
            yield return null;
        }

        protected override void AppIndexing()
        {
        }
    }
}
