using System;

/// <summary>
/// Resolves the country code: asynchronously from the network, or at once from the device.
/// </summary>
public interface ILocationResolverPlugin
{
	void RetrieveLocationCode(Action<string> successAction, Action<string> errorAction);

	string RetrieveDeviceLocationCode();
}
