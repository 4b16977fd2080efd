/*
 * Wraps an Android storage plugin, reached through AndroidJavaObject, as static helpers. The
 * static constructor fetches the plugin instance, refreshes its path and sets ExternalDataPath.
 * When the plugin returns nothing, that path falls back to Application.persistentDataPath. Other
 * calls query free space, storage permission and a minimum-space check. UpdatePath refreshes the
 * path and tells VideoManager when it changes.
 */
using UnityEngine;
using System;

public class StorageUtils
{
	public const string APP_DATA_FOLDER = "/Android/data/com.syvelix.bravavo/files";
	/// <summary>
	/// Passed to the plugin's hasSufficientMemory check, which decides its unit.
	/// </summary>
	private const int MIN_SPACE_REQUIRED = 75;

	private static AndroidJavaObject _plugin;

	private static readonly string _internalDataPath;

	static StorageUtils() 
	{
		_internalDataPath = Application.persistentDataPath;

		using (AndroidJavaClass tempActionClass = new AndroidJavaClass("com.syvelix.bravavo.StoragePlugin"))
		{
			_plugin = tempActionClass.CallStatic<AndroidJavaObject>("instance");
			_plugin.Call("updatePath");

			string tempPath = _plugin.Call<string>("getExternalPath");
			SetPath(tempPath);
		}
	}

	public static string InternalDataPath
	{
		get { return _internalDataPath; }
	}

	public static string ExternalDataPath
	{
		get;
		private set;
	}

	/// <summary>
	/// True only for a non-empty external path that differs from persistentDataPath.
	/// </summary>
	public static bool IsUsingExternalSDCard
	{
		get
		{
			if (string.IsNullOrEmpty(ExternalDataPath))
			{
				return false;
			}
			return !ExternalDataPath.Equals(InternalDataPath);
		}
	}

	public static bool HasSufficientMemory()
	{
		bool hasSufficientMemory = true;
		hasSufficientMemory = _plugin.Call<bool>("hasSufficientMemory", MIN_SPACE_REQUIRED);

		return hasSufficientMemory;
	}

	public static float GetFreeMBSpace()
	{
		try
		{
			float rtn = 1000000.0f;
			float value = (float) _plugin.Call<long>("getFreeSpace", ExternalDataPath);
			// Bytes to megabytes: 52428800 gives 50.0. Any exception from the call yields 0 after
			// a warning.
			rtn = value/1024.0f/1024.0f;
			return rtn;
		}
		catch (System.Exception)
		{
			Debug.LogWarning("Error trying to retrieve external storage free space!");
		}
		
		return 0;
	}

	public static float GetInternalFreeMBSpace() 
	{
		float rtn = 1000000.0f;
		float value = (float) _plugin.Call<long>("getInternalFreeSpace");
		
		rtn = value / 1024.0f / 1024.0f;
		
		return rtn;
	}

	public static void UpdatePath()
	{
		string oldPath = ExternalDataPath;

		_plugin.Call("updatePath");

		string tempPath = _plugin.Call<string>("getExternalPath");

		SetPath(tempPath);

		// Videos are refreshed only when the external path actually changed.
		if (!oldPath.Equals(ExternalDataPath))
		{
			VideoManager.Instance.UpdateVideosState();
		}
	}

	public static bool CheckExternalSDPermission()
	{
		bool hasPermission = true;
		hasPermission =  _plugin.Call<bool>("checkPermission");
		return hasPermission;
	}
	
	public static void ShowPermissionExternalSD()
	{
		_plugin.Call("requestPermission");
	}

	private static void SetPath(string tempPath) 
	{
		if (string.IsNullOrEmpty(tempPath))
		{
			ExternalDataPath = Application.persistentDataPath;
		}
		else
		{
			ExternalDataPath = tempPath;
			// A path not containing APP_DATA_FOLDER gets it appended; a path already containing it
			// is kept as is.
			if (!tempPath.Contains(APP_DATA_FOLDER))
			{
				ExternalDataPath = tempPath + APP_DATA_FOLDER;
			}
		}
	}
}
