using System;
using UnityEngine;

/// <summary>
/// A playground button that opens one minigame; the playground controller sets TouchNotification
/// and loads the scene it is given.
/// </summary>
public class SkinnablePlaygroundGameButton : MonoBehaviour
{
	public SceneData.SceneCategory _minigameScene;

	public Action<SceneData.SceneCategory> TouchNotification;

	public SceneData.SceneCategory MinigameScene
	{
		get { return _minigameScene; }
	}

	public virtual void OnClick()
	{
		TouchNotification.Fire(_minigameScene);
	}
}
