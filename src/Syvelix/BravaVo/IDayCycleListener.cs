namespace Syvelix.BravaVo
{
	/// <summary>
	/// Told by DayCycleManager when the world turns to day or to night.
	/// </summary>
	public interface IDayCycleListener
	{
		void HandleDay();

		void HandleNight();
	}
}
