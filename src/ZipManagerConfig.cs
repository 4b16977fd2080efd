/// <summary>
/// Holds one version string in a public constant.
/// </summary>
public class ZipManagerConfig
{
	public const string Version = "2.8.1.unity5.0.2";
}
