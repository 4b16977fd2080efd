/*
 * Serializable configuration data. A BundlesList asset holds a version code and an array of scene
 * bundle entries, each naming a scene and one resource bundle. Fields are public for
 * serialization, and read-only properties expose them to code.
 */
using System;
using UnityEngine;

[Serializable]
public class SceneBundleConfig
{
	public string _name;
	public string _sceneName;
	public ResourceBundleConfig _resourceBundle;

	public SceneBundleConfig()
	{ }

	public string Name { get { return _name; } }
	public string SceneName { get { return _sceneName; } }
	public ResourceBundleConfig ResourceBundle { get { return _resourceBundle; } }
}

[Serializable]
public class ResourceBundleConfig
{
	public string _name;

	public ResourceBundleConfig()
	{ }

	public string Name { get { return _name; } }
}   

public class BundlesList : ScriptableObject
{
	public SceneBundleConfig[] _bundles;
	public int _versionCode;

	public BundlesList()
	{ }

	public SceneBundleConfig[] Bundles { get { return _bundles; } }
	public int VersionCode { get { return _versionCode; } }
}
