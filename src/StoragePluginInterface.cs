using System;

/// <summary>
/// Native storage queries behind StoragePlugin.
/// </summary>
public interface StoragePluginInterface
{
	float GetFreeMBSpace(string path);

	void UpdatePath(Action<String> successAction, Action<String> errorAction);

	bool CheckExternalSDPermission();

	void ShowPermissionExternalSD();
}
