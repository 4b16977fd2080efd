namespace Orange
{
	/// <summary>
	/// Keeps this namespace in being: LinkToFortumoInfoService.cs imports it, though nothing it
	/// uses lives here.
	/// </summary>
	internal static class NamespaceMarker
	{
	}
}
