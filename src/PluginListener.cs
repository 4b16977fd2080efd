using UnityEngine;
using System;

/// <summary>
/// Receives a native reply by method name, fires the matching callback, then destroys its own
/// GameObject.
/// </summary>
public class PluginListener : MonoBehaviour {

	public Action<string> Success;
	public Action<string> Error;

	public void OnSuccess(string message) {
		Success.Fire(message);
		Destroy(gameObject);
	}

	public void OnError(string message) {
		Error.Fire(message);
		Destroy(gameObject);
	}
}
