/// <summary>
/// A subscription popup (NGUI or uGUI) that WindowsManager sets up from the action that opened it.
/// </summary>
public interface ISubscriptionPopup
{
	void SetupPopup(Syvelix.BravaVo.ShowSubscriptionPopupAction action);
}
