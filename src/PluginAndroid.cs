using UnityEngine;
using System;
using System.Collections.Generic;

public class PluginAndroid
{
	private AndroidJavaClass _pluginClass;
	private const string callbackObjectSuccessMethodName = "OnSuccess";
	private const string callbackObjectErrorMethodName = "OnError";

	public PluginAndroid(string javaPackageName, string javaClassName) {
		_pluginClass = new AndroidJavaClass(javaPackageName + "." + javaClassName);
	}

	protected void CallAsyncStaticMethod(string methodName, Action<string> successAction, Action<string> errorAction, params object[] args) {

		// The callback object's name is the camel-cased method name plus this instance's hash in
		// hex and a per-call unique id, e.g. "GetFoo#1A2B#<id>". The native side sends its reply to
		// the object by this name.
		string sname = methodName.FirstLetterToUpper() + "#" + GetHashCode().ToString("X4") + "#" + Guid.NewGuid().ToString("N");

		// A new listener object is made per call, so replies to calls in flight at the same time
		// do not overwrite each other's actions.
		GameObject go = new GameObject();
		go.name = sname;
		PluginListener plugin = go.AddComponent(typeof(PluginListener)) as PluginListener;
		plugin.Success = successAction;
		plugin.Error = errorAction;
		// The native method receives the object name and the two handler names ahead of its own
		// arguments.
		object[] objs = PrependCallbackInfo(sname, args);
		_pluginClass.CallStatic(methodName, objs);
	}

	private object[] PrependCallbackInfo(string callbackObjectName, object[] args) {

		// Insertions at index 0 run in reverse, so the final order is object name, success method,
		// error method, then the caller's args.
		List<object> callbackInfoArgs = new List<object>(args);
		callbackInfoArgs.Insert(0, callbackObjectErrorMethodName);
		callbackInfoArgs.Insert(0, callbackObjectSuccessMethodName);
		callbackInfoArgs.Insert(0, callbackObjectName);
		return callbackInfoArgs.ToArray();
	}

	protected void CallStaticMethod(string methodName, params object[] args) {
		_pluginClass.CallStatic(methodName, args);
	}

	protected T CallStaticMethod<T>(string methodName, params object[] args) {
		return _pluginClass.CallStatic<T>(methodName, args);
	}
}
