namespace Syvelix.Login
{
	/// <summary>
	/// Keeps this namespace in being: ShowOrlandoPromotionSubscriptionPopupAction.cs imports it,
	/// though nothing it uses lives here.
	/// </summary>
	internal static class NamespaceMarker
	{
	}
}
