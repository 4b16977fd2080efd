/*
 * Grants referral rewards as free subscription days. On start and whenever the app resumes, a
 * coroutine waits until the world scene is loaded and started, then asks the branch manager to
 * load rewards if the user may earn free days. The loaded-rewards event caps pending credits to
 * what remains of MaxRewardDays, shows a popup and logs analytics, then adds the days and consumes
 * that many credits.
 */
using UnityEngine;
using System;
using System.Collections;
using Syvelix.BravaVo;
using System.Collections.Generic;

public class ReferralManager : MonoBehaviour
{
    private static ReferralManager _instance;
    public static ReferralManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (ReferralManager)GameObject.FindObjectOfType(typeof(ReferralManager));
            }

            return _instance;
        }
    }

    public int MaxRewardDays
    {
        get { return 70; }
    }

    /// <summary>
    /// Guards FetchNewRewards so only one run waits at a time; a second call while one is pending
    /// exits at once.
    /// </summary>
    private bool _fecthingRewards;

    public void Start()
    {
        BranchManager.Instance.OnRewardsLoaded += OnRewardsLoaded;

        StartCoroutine(FetchNewRewards());
    }

    public void Destroy()
    {
        if (BranchManager.Instance.OnRewardsLoaded != null)
            BranchManager.Instance.OnRewardsLoaded -= OnRewardsLoaded;
    }

    public void OnApplicationPause(bool pause)
    {
        if (!pause)
            StartCoroutine(FetchNewRewards(true));
    }

    public IEnumerator FetchNewRewards(bool fromPause = false)
    {
        if (_fecthingRewards)
            yield break;
        _fecthingRewards = true;

        yield return null;
        string worldSceneName = SkinManager.Instance.GetSceneName(SceneData.SceneCategory.World);
        // Polls each frame until the current scene is the skin's world scene and the world has
        // started.
        while (SceneManager.Instance.CurrentSceneName != worldSceneName || !WorldManager.WorldStarted())
            yield return null;

        // esse delay soh deve ocorrer quando se volta do background, nao quando abre o app
        // idependente se vai haver premiacao ou nao, aguardar 2 segundos
        if (fromPause)
            yield return new WaitForSeconds(2f);

        if (this.CanWinFreeDays())
        {
            Debug.Log("[ReferralManager] Fetching new rewards.");
            BranchManager.Instance.LoadRewards();
        }

        _fecthingRewards = false;
    }

    private void OnRewardsLoaded(string name)
    {
        int rewardLoaded = BranchManager.Instance.GetCredits();
        Debug.Log("[ReferralManager] Pending credits: " + rewardLoaded);

        // Caps the grant at the days left: for example, 5 pending credits with 68 already consumed
        // gives min(5, 70 - 68) = 2.
        int endOfRewardDays = this.MaxRewardDays - BranchManager.Instance.GetConsumedCredits();
        rewardLoaded = Mathf.Min(rewardLoaded, endOfRewardDays);

        if (this.CanWinFreeDays() && rewardLoaded > 0)
        {
            Debug.Log("[ReferralManager] New rewards loaded!");

            // An empty name takes the plain referral path. A non-empty one is treated as a gift,
            // logged with its day count and an expiration date that many days from now.
            if (String.IsNullOrEmpty(name))
            {
                AnalyticsManager.Instance.LogEvent("Referral Received", 1);
                WindowsManager.Instance.ShowReferralFreeDaysSuccessPopup(false, rewardLoaded, name);
            }
            else
            {
                Dictionary<string, string> properties = new Dictionary<string, string>();
                properties["Type"] = "Referral";
                properties["Earn"] = rewardLoaded.ToString();
                DateTime expiration = System.DateTime.Now.AddDays(rewardLoaded);
                properties["Expiration"] = expiration.ToString("yyyy-MM-dd");

                AnalyticsManager.Instance.LogEvent("Receive Gift", properties, 1, true);
                WindowsManager.Instance.ShowReferralFreeDaysSuccessPopup(true, rewardLoaded, name);
            }

            // Only the granted amount is consumed, so credits cut off by the cap are not consumed
            // here.
            SubscriptionManager.Instance.AddFreeDays(rewardLoaded);
            BranchManager.Instance.ConsumeCredits(rewardLoaded);
        }
    }

    private bool CanWinFreeDays()
    {
        return !SubscriptionManager.Instance.Subscribed || SubscriptionManager.Instance.CurrentSubscriptionType == SubscriptionType.FreeDays;
    }
}
