namespace Syvelix.BravaVo.ParentsGate
{
	/// <summary>
	/// Keeps this namespace in being: RestoreItemSymetixController.cs,
	/// SubscriptionPopupBlueCarrierHub.cs import it, though nothing they use lives here.
	/// </summary>
	internal static class NamespaceMarker
	{
	}
}
