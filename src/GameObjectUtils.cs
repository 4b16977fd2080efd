using UnityEngine;

public static class GameObjectUtils
{	

	/// <summary>
	/// Removes the "(Clone)" from the GameObj name
	/// </summary>
	/// <param name="gameObject">Game object.</param>
	public static void RemoveCloneFromName(this GameObject gameObject)
	{
		// Every occurrence is removed, so an instance of a clone keeps one name instead of
		// "X(Clone)(Clone)".
		gameObject.name = gameObject.name.Replace("(Clone)", string.Empty);
	}
}
