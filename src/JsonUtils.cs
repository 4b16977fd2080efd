using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class JsonUtils {
	public JsonUtils() {}

	/// <summary>
	/// Deserialize the specified json formatted string into a JsonData object
	/// </summary>
	/// <param name="json">Json.</param>
	public static T Deserialize<T>(string json) where T : JsonData, new() {
		T responseObject = null;
		
		// Anything that is not a JSON object at the top level, including a bare array, yields null
		// instead of a T.
		Dictionary<string, object> responseDictionary = Json.Deserialize(json) as Dictionary<string, object>;
		
		if (responseDictionary != null) {
			responseObject = new T();
			responseObject.FromDictionary(responseDictionary);
		}
		
		return responseObject;
	}

	/// <summary>
	/// Shows the parameters from a dictionary
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="parameters">Parameters.</param>
	public static void ShowParameters(string title, Dictionary<string, string> parameters) {
		// Only for logging; parameters must not be null.
		string parametersStr = string.Format("---### {0} ###---", title);
		
		foreach (KeyValuePair<string, string> entry in parameters) {
			parametersStr += string.Format("\n--- {0}: {1}", entry.Key, entry.Value);
		}

		parametersStr += "\n---###---";
		
		Debug.Log(parametersStr);
	}
}
