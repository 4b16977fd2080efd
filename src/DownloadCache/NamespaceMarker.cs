namespace DownloadCache
{
	/// <summary>
	/// Keeps this namespace in being: SubscriptionPopupOrange.cs,
	/// SubscriptionPopupOrangeGoogleAndPartner.cs, SubscriptionPopupPurple.cs,
	/// SubscriptionPopupWhite.cs, SubscriptionPopupWhiteGoogleAndPartner.cs import it, though
	/// nothing they use lives here.
	/// </summary>
	internal static class NamespaceMarker
	{
	}
}
