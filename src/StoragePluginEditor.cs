/*
 * Editor implementation that returns fixed answers: an empty path, 1000 MB free and permission
 * granted. UpdatePath never calls its callbacks, so nothing is passed back through them in the
 * editor.
 */
using UnityEngine;
using System;

public class StoragePluginEditor : StoragePluginInterface {
    public string GetExternalPath()
    {
        return "";
    }

    public float GetFreeMBSpace(string path)
    {
        return 1000;
    }

    public void UpdatePath(Action<string> successAction, Action<string> errorAction)
    {
        return;
    }

    public bool CheckExternalSDPermission()
    {
        return true;
    }

    public void ShowPermissionExternalSD()
    {
        return;
    }
}
