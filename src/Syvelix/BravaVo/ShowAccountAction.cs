/*
 * Asks UrlSchemeManager to handle a fixed open-popup URL aimed at account creation. Execute and
 * IsValid always return true.
 */
namespace Syvelix.BravaVo
{
    public class ShowAccountAction : ScenarioAction
    {
        public ShowAccountAction()
            : base()
        {
        }

        public override bool Execute()
        {
            UrlSchemeManager.Instance.GetUrlSchemeCallback("playkids://open_popup/create_account");
            return true;
        }

        public override bool IsValid()
        {
            return true;
        }
    }
}
