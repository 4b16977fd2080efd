namespace Syvelix.Context
{
	/// <summary>
	/// Keeps this namespace in being: DownloadManager.cs imports it, though nothing it uses lives
	/// here.
	/// </summary>
	internal static class NamespaceMarker
	{
	}
}
