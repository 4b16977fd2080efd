using System;
using UnityEngine;

/// <summary>
/// Static facade over storage paths; the static constructor fixes the internal path and asks the
/// native side for the external one.
/// </summary>
public class StoragePlugin
{
    public const string AppDataFolder = "/Android/data/com.syvelix.bravavo/files";

    /// <summary>
    /// Minimum free space in MB; HasSufficientMemory needs strictly more than this on either
    /// location.
    /// </summary>
    private const int _minSpaceRequired = 75;

    private static readonly string _internalDataPath;

    public static string InternalDataPath { get { return _internalDataPath; }}
    /// <summary>
    /// Starts null until the asynchronous UpdatePath callback or SetPath assigns it.
    /// </summary>
    public static string ExternalDataPath { get; private set; }

    private static StoragePluginInterface _storagePlugin;

    static StoragePlugin()
    {
        _internalDataPath = Application.persistentDataPath;
#if UNITY_EDITOR
        _storagePlugin = new StoragePluginEditor();
#else
        _storagePlugin = new StoragePluginAndroid();
#endif

        UpdatePath();
    }

    /// <summary>
    /// True if either location has room, not necessarily the one currently in use.
    /// </summary>
    public static bool HasSufficientMemory()
    {
        return GetExternalFreeMBSpace() > _minSpaceRequired || GetInternalFreeMBSpace() > _minSpaceRequired;
    }

    public static float GetExternalFreeMBSpace()
    {
        return _storagePlugin.GetFreeMBSpace(ExternalDataPath);
    }

    public static float GetInternalFreeMBSpace()
    {
        return _storagePlugin.GetFreeMBSpace(InternalDataPath);
    }

    /// <summary>
    /// The native call is asynchronous, so ExternalDataPath may still be null right after this
    /// returns.
    /// </summary>
    public static void UpdatePath( ) {
        Debug.Log("[StoragePlugin] Trying to update ExternalDataPath: " + ExternalDataPath);

        String pathBefore = ExternalDataPath;

        _storagePlugin.UpdatePath(newPath => {
            SetPath(newPath);
            // Videos are only refreshed when the path really changed, or on the first successful
            // update.
            if (pathBefore == null || !pathBefore.Equals(ExternalDataPath)) { 
                Debug.Log("[StoragePlugin] Updated ExternalDataPath: " + ExternalDataPath);
                VideoManager.Instance.UpdateVideosState();
            }
        }, message => {
        });
    }

    public static bool CheckExternalSDPermission()
    {
        return _storagePlugin.CheckExternalSDPermission();
    }

    public static void ShowPermissionExternalSD()
    {
        _storagePlugin.ShowPermissionExternalSD();
    }

    /// <summary>
    /// Empty input falls back to the internal path. Otherwise the app folder is appended unless
    /// already present, e.g. "/storage/sd" becomes
    /// "/storage/sd/Android/data/com.syvelix.bravavo/files".
    /// </summary>
    public static void SetPath(String tempPath)
    {
        if (string.IsNullOrEmpty(tempPath))
        {
            ExternalDataPath = Application.persistentDataPath;
            return;
        }

        ExternalDataPath = tempPath;
        if (!tempPath.Contains(AppDataFolder))
        {
            ExternalDataPath = tempPath + AppDataFolder;
        }
    }

    public static void ForceInternalDataPath()
    {
        ExternalDataPath = _internalDataPath;
    }

    /// <summary>
    /// False when no external path is set yet or when it equals the internal path.
    /// </summary>
    public static bool IsUsingExternalSDCard()
    {
        if (string.IsNullOrEmpty(ExternalDataPath))
        {
            return false;
        }

        return !ExternalDataPath.Equals(InternalDataPath);
    }
}
