/*
 * Base for tappable scene items that report taps as analytics events tagged with the current scene
 * and its category.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InteractableItem : MonoBehaviour 
{
	protected void LogInteraction()
	{
		LogInteraction(this.gameObject.name);
	}

	protected void LogInteraction(string name)
	{
		try
		{
			var currentScene =  SceneManager.Instance.CurrentScene;
			var sceneName = currentScene.ToString();
			var sceneType = SceneData.SceneCategoryType(currentScene).ToString();

			// Trailing digits and spaces are cut, so duplicate objects such as "Tree 2" log as
			// "Tree".
			name = name.TrimEnd("0123456789 ".ToCharArray());

			Dictionary<string, string> properties = new Dictionary<string, string>
			(){
				{"Name", name},
				{"View Name", sceneName},
				{"View Type", sceneType}
			};

			AnalyticsManager.Instance.LogEvent("App Interaction", properties);
		}
		catch
		{
			Debug.LogWarning("Failed to log App Interaction event");
		}
	}
}
