using UnityEngine;

/// <summary>
/// Collects the answers of one subscription check from its two sources, the Google store and the
/// subscription backend, and reports the combined result once both have answered.
/// </summary>
public class SubscriptionCheck
{
	private bool? _googleSubscription;
	private bool? _kiwiSubscription;

	public void SetGoogleSubscription(bool hasSubscription)
	{
		_googleSubscription = hasSubscription;
		Report();
	}

	public void SetKiwiSubscription(bool hasSubscription)
	{
		_kiwiSubscription = hasSubscription;
		Report();
	}

	/// <summary>
	/// Subscribed when either source has a subscription; a later answer reports again.
	/// </summary>
	private void Report()
	{
		if (_googleSubscription == null || _kiwiSubscription == null)
			return;

		bool subscribed = _googleSubscription.Value || _kiwiSubscription.Value;
		Debug.Log("[SubscriptionCheck] google: " + _googleSubscription.Value + " kiwi: " + _kiwiSubscription.Value);
		CrashlyticsPlugin.SetString("SubscriptionCheck", subscribed.ToString());
	}
}
