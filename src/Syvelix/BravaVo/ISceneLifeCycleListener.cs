namespace Syvelix.BravaVo
{
	/// <summary>
	/// Told by its SceneController when the scene is activated, deactivated or destroyed.
	/// </summary>
	public interface ISceneLifeCycleListener
	{
		void Activated(bool reuse, string lastSceneName);

		void Desactived();

		void Destroyed();
	}
}
