namespace SyvelixInApps
{
	/// <summary>
	/// Keeps this namespace in being: ElvivoPopup.cs, OrlandoPromotionSubscriptionPopup.cs import
	/// it, though nothing they use lives here.
	/// </summary>
	internal static class NamespaceMarker
	{
	}
}
