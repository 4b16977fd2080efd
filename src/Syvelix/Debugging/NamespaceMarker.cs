namespace Syvelix.Debugging
{
	/// <summary>
	/// Keeps this namespace in being: ListItemIsSubscribedPanel.cs imports it, though nothing it
	/// uses lives here.
	/// </summary>
	internal static class NamespaceMarker
	{
	}
}
