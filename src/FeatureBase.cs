/*
 * Base MonoBehaviour whose LogFeatureHit sends a "Feature Hit" analytics event with the feature
 * name and the name of the ContextState value, such as "Settings".
 */
using UnityEngine;
using System.Collections.Generic;

public class FeatureBase : MonoBehaviour {

	public enum ContextState {
		World = 0,
		Settings,
		Support,
		ParentMenu,
		SkinSelector
	}

	protected void LogFeatureHit(string name, ContextState context) {

		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("Name", name);
		parameters.Add("Context/State", context.ToString());
		
		AnalyticsManager.Instance.LogEvent("Feature Hit", parameters);
	}
}
