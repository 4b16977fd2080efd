using System;
using UnityEngine;

/// <summary>
/// Referral links and referral rewards (free days) through the Branch SDK, via the Android bridge.
/// Credits are the reward days waiting on the Branch side; the days already taken are also counted
/// here, so the total can be capped.
/// </summary>
public class BranchManager : PluginAndroid
{
	public enum Channel
	{
		Others,
		FacebookMessenger,
		Twitter,
		WhatsApp,
		SMS
	}

	private const string JavaPackageName = "com.syvelix.bravavo.unityInterfaces";
	private const string JavaClassName = "BranchPluginUnityInterface";
	private const string ConsumedCreditsKey = "BranchConsumedCredits";

	/// <summary>
	/// Receives the created link.
	/// </summary>
	public Action<string> OnLinkCreated;

	/// <summary>
	/// Receives the referrer's name once the rewards are loaded; empty when the referral named no
	/// one.
	/// </summary>
	public Action<string> OnRewardsLoaded;

	private static BranchManager _instance;

	public static BranchManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new BranchManager();
			}
			return _instance;
		}
	}

	private BranchManager() : base(JavaPackageName, JavaClassName)
	{
	}

	/// <summary>
	/// Asks for a link that credits the user named on the given channel; it arrives through
	/// OnLinkCreated.
	/// </summary>
	public void CreateReferralLink(string name, Channel channel)
	{
		CallAsyncStaticMethod("createReferralLink", link => OnLinkCreated.Fire(link),
			error => Debug.LogWarning("[BranchManager] Referral link not created: " + error),
			name, channel.ToString());
	}

	/// <summary>
	/// The channel's name as users know it.
	/// </summary>
	public string GetChannelName(Channel channel)
	{
		switch (channel)
		{
			case Channel.FacebookMessenger:
				return "Facebook Messenger";
			case Channel.WhatsApp:
				return "WhatsApp";
			default:
				return channel.ToString();
		}
	}

	/// <summary>
	/// Refreshes the credits from Branch; OnRewardsLoaded is called when they are in.
	/// </summary>
	public void LoadRewards()
	{
		CallAsyncStaticMethod("loadRewards", referrerName => OnRewardsLoaded.Fire(referrerName),
			error => Debug.LogWarning("[BranchManager] Rewards not loaded: " + error));
	}

	public int GetCredits()
	{
		return CallStaticMethod<int>("getCredits");
	}

	public int GetConsumedCredits()
	{
		return PlayerPrefs.GetInt(ConsumedCreditsKey, 0);
	}

	/// <summary>
	/// Redeems the credits on Branch and adds them to the days already taken.
	/// </summary>
	public void ConsumeCredits(int credits)
	{
		CallStaticMethod("redeemRewards", credits);
		PlayerPrefs.SetInt(ConsumedCreditsKey, GetConsumedCredits() + credits);
		PlayerPrefs.Save();
	}
}
