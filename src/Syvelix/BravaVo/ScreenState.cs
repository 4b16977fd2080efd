namespace Syvelix.BravaVo
{
	/// <summary>
	/// Phases of a subscription popup: entering, waiting for input, leaving.
	/// </summary>
	public enum ScreenState
	{
		None,
		AnimationIn,
		WaitInput,
		AnimationOut
	}
}
