/*
 * Android implementation of the storage interface. Each call goes to static methods of a Java
 * class through PluginAndroid.
 */
using UnityEngine;
using System;

public class StoragePluginAndroid : PluginAndroid, StoragePluginInterface
{
    private const string _javaPackageName = "com.syvelix.bravavo.unityInterfaces";
    private const string _javaClassName = "StoragePluginUnityInterface";

    public StoragePluginAndroid() : base(_javaPackageName, _javaClassName)
    {
    }

    public string GetExternalPath()
    {
        return CallStaticMethod<string>("getExternalPath");
    }

    public float GetFreeMBSpace(string path)
    {
        // The native long is converted to float before dividing. For example, 104857600 bytes
        // becomes 100 MB, and fractions are kept.
        float freeBytes = CallStaticMethod<long>("getFreeSpace", path);
        return freeBytes / 1024 / 1024; // from bytes to MB
    }

    public void UpdatePath(Action<String> successAction, Action<String> errorAction)
    {
        // The result arrives later through one of the two callbacks, not as a return value.
        CallAsyncStaticMethod("updatePath", successAction, errorAction);
    }

    public bool CheckExternalSDPermission()
    {
        return CallStaticMethod<bool>("checkPermission");
    }

    public void ShowPermissionExternalSD()
    {
        CallStaticMethod("requestPermission");
    }
}
