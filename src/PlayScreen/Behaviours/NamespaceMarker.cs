namespace PlayScreen.Behaviours
{
	/// <summary>
	/// Keeps this namespace in being: PartnerManager.cs imports it, though nothing it uses lives
	/// here.
	/// </summary>
	internal static class NamespaceMarker
	{
	}
}
