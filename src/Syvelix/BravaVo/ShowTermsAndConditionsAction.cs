/*
 * Scenario action that always succeeds by asking WindowsManager to show the legal text popup.
 */
namespace Syvelix.BravaVo {

	public class ShowTermsAndConditionsAction : ScenarioAction {

		public ShowTermsAndConditionsAction() {
		}

		public override bool Execute() {
			WindowsManager.Instance.ShowLegalTextInformationPopup();
			return true;
		}

		public override bool IsValid ()
		{
			return true;
		}
	}
}
