/*
 * Abstract keyboard contract: check the entry, clear it, and run the next action.
 */
namespace Syvelix.BravaVo
{
	public abstract class KeyboarController
	{
		public abstract bool IsCorrect ();
		public abstract void Clean ();
		public abstract void NextAction ();
	}
}
