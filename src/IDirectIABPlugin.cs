using System;

/// <summary>
/// Native direct billing flows; the result comes back through one of the two callbacks.
/// </summary>
public interface IDirectIABPlugin
{
	void StartVindiIABFlow(Action<string> successCallback, Action<string> errorCallback, string sku, string priceValue,
		string productName, string period, string email);

	void StartStripeIABFlow(Action<string> successCallback, Action<string> errorCallback, string sku, string priceValue,
		string productName, string period, string email);
}
