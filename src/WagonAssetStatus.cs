/// <summary>
/// Load state of the images a video wagon shows.
/// </summary>
public enum WagonAssetStatus
{
	LOADING,
	SUCCESS,
	ERROR
}
