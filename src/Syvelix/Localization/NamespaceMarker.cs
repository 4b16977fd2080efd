namespace Syvelix.Localization
{
	/// <summary>
	/// Keeps this namespace in being: MemoryGameController.cs imports it, though nothing it uses
	/// lives here.
	/// </summary>
	internal static class NamespaceMarker
	{
	}
}
