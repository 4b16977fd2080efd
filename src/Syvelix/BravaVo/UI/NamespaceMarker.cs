namespace Syvelix.BravaVo.UI
{
	/// <summary>
	/// Keeps this namespace in being: ConnectDotsGameController.cs, PuzzlesGameController.cs,
	/// SkinnablePlaygroundController.cs import it, though nothing they use lives here.
	/// </summary>
	internal static class NamespaceMarker
	{
	}
}
