namespace Syvelix.Platform
{
	/// <summary>
	/// Keeps this namespace in being: ListItemReferralFreeDays.cs imports it, though nothing it
	/// uses lives here.
	/// </summary>
	internal static class NamespaceMarker
	{
	}
}
