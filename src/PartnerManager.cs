/*
 * Singleton that holds the app's current partner (a carrier). The first Instance access finds the
 * scene's PartnerManager and runs Init. Init reads partner info from the platform plugin and lets
 * the first matching flow (deeplink, carrier id, subscription, else country code) set the current
 * and last partner. ValidatePartnerSubscriptions validates a pending carrier subscription through
 * KiwiPurchaseManager and records the outcome plus a pending-feedback flag, which
 * ShowPartnerFeedback later consumes. The lookup methods map partners, SKUs and country codes to
 * the PartnerData entries configured in the inspector.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using PlayScreen.Behaviours;
using UnityEngine;

public class PartnerManager : MonoBehaviour
{
    private const string Tag = "[PartnerManager]";

    /// <summary>
    /// Inspector-configured catalogue used by every lookup method below.
    /// </summary>
    [SerializeField]
    private PartnerData[] _partners = null;

    private IPartnerPlugin _partnerPlugin = null;
    /// <summary>
    /// Both fields are filled by reference by the Init flows. Comparing them drives
    /// IsCurrentPartnerChanged.
    /// </summary>
    private Partner _currentpartner = Partner.None;
    private Partner _lastPartner = Partner.None;

#region Singleton

    private static PartnerManager _instance = null;

    public static PartnerManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // Requires a PartnerManager in the loaded scene, because Init is called on the
                // result straight away.
                _instance = GameObject.FindObjectOfType(typeof(PartnerManager)) as PartnerManager;
                _instance.Init();
            }

            return _instance;
        }
    }

#endregion

    /// <summary>
    /// Static, so it outlives any single instance: a PartnerManager found later skips Init and
    /// keeps its default field values.
    /// </summary>
    private static bool _initialized = false;

    /// <summary>
    /// Chooses between the failure and success feedback in ShowPartnerFeedback. Each validation
    /// outcome sets it.
    /// </summary>
    private bool _restoreFailed = false;
    /// <summary>
    /// Set by the flows and by validation, read by the feedback methods, and cleared once feedback
    /// has been shown.
    /// </summary>
    private string _sku = string.Empty;

    #region Event Flows

    private void Init()
    {
        if (_initialized)
        {
            // Already initialized
            return;
        }

        // The factory gives the editor plugin in the Unity editor and the Android plugin
        // elsewhere.
        _partnerPlugin = PartnerPluginFactory.Create();

        PartnerInfo partnerInfo = _partnerPlugin.GetPartnerInfo();

        // The order of these checks is the priority: the first flow whose check passes is the only
        // one that runs.
        if (PartnerDeeplink.ShouldUseThisFlow(_partnerPlugin))
        {
            PartnerDeeplink.Init(partnerInfo, ref _sku, ref _currentpartner, ref _lastPartner);
        }
        else if (PartnerCarrierId.ShouldUseThisFlow(_partnerPlugin))
        {
            PartnerCarrierId.Init(partnerInfo, ref _currentpartner, ref _lastPartner);
        }
        else if (PartnerSubscription.ShouldUseThisFlow(string.Empty))
        {
            PartnerSubscription.Init(partnerInfo, ref _sku, ref _currentpartner, ref _lastPartner);
        }
        else
        {
            PartnerCountryCode.Init(ref _currentpartner, ref _lastPartner);
        }

        // Written only after the chosen flow has set both fields, so the stored value is the
        // partner chosen this run.
        PartnerUtils.PlayerPrefsLastPartner = _currentpartner;

        _initialized = true;
    }

    /// <summary>
    /// Passed straight to the plugin. The editor plugin ignores it.
    /// </summary>
    public void SetPartnerInfo(string sku, string msisdn)
    {
        _partnerPlugin.SetPartnerInfo(sku, msisdn);
    }

    public Partner GetPartner()
    {
        return _currentpartner;
    }

    /// <summary>
    /// Overrides the SKU before running the subscription flow, and returns whatever that flow
    /// reports.
    /// </summary>
    public bool InitBySubscription(string sku)
    {
        _sku = sku;

        PartnerInfo partnerInfo = _partnerPlugin.GetPartnerInfo();

        return PartnerSubscription.Init(partnerInfo, ref _sku, ref _currentpartner, ref _lastPartner);
    }

    /// <summary>
    /// Calls onFinish immediately when nothing is pending. Otherwise it is called from the
    /// validation handlers.
    /// </summary>
    public void ValidatePartnerSubscriptions(Action onFinish)
    {
        if (_partnerPlugin.IsValidationPending())
        {
            Debug.Log("[PartnerManager] Partner Validation Pending.");

            // Both branches only log and then fire onFinish, so the caller cannot tell the
            // outcome. The outcome is kept in _restoreFailed and in the pending-feedback
            // PlayerPrefs flag.
            ValidateSubscription(() =>
            {
                Debug.Log("[PartnerManager] Partner Validation Error.");

                onFinish.Fire();
            },
            () =>
            {
                Debug.Log("[PartnerManager] Partner Validation Success.");

                onFinish.Fire();
            });
        }
        else
        {
            Debug.Log("[PartnerManager] Nothing to do. Moving on...");

            onFinish.Fire();
        }
    }

#endregion

#region Private Methods

    /// <summary>
    /// Takes the SKU and partner from the plugin before the result is known. When no configured
    /// entry matches that SKU, no handler is registered and no request is made.
    /// </summary>
    private void ValidateSubscription(Action onError, Action onSuccess)
    {
        PartnerInfo partnerInfo = _partnerPlugin.GetPartnerInfo();
        _sku = partnerInfo.partnerSku;

        PartnerData partnerData = GetPartnerDataFromSku(partnerInfo.partnerSku);

        if (partnerData != null)
        {
            _currentpartner = partnerData.partner;

            // The handlers are assigned rather than added, so a later validation replaces them.
            // Each handler first clears all three so none fires after the outcome.
            KiwiPurchaseManager.Instance.validatePartnerSubscriptionSuccessEvent = () =>
            {
                UnregisterKiwiPurchaseCallbacks();

                _restoreFailed = false;
                // Every outcome sets the pending-feedback flag. Only success also marks a carrier
                // subscription in SubscriptionManager.
                PartnerUtils.PlayerPrefsPendingPartnerFeedback = true;

                SubscriptionManager.Instance.SetSubscribed(SubscriptionType.Carrier, partnerInfo.partnerSku);

                PartnerAnalytics.LogSubscriptionRestore(partnerInfo.partnerSku, partnerData.name, partnerData.carrierId);

                onSuccess.Fire();

                Debug.Log("[PartnerManager] Valid Partner Subscritpion: " + partnerInfo.partnerSku);
            };

            KiwiPurchaseManager.Instance.validatePartnerSubscriptionErrorEvent = (string error) =>
            {
                UnregisterKiwiPurchaseCallbacks();

                _restoreFailed = true;
                PartnerUtils.PlayerPrefsPendingPartnerFeedback = true;

                PartnerAnalytics.LogSubscriptionRestore(partnerInfo.partnerSku, partnerData.name, partnerData.carrierId, error);

                onError.Fire();

                Debug.Log("[PartnerManager] Invalid Partner Subscritpion!");
            };

            KiwiPurchaseManager.Instance.validatePartnerSubscriptionNoNetworkEvent = () =>
            {
                UnregisterKiwiPurchaseCallbacks();

                // A missing network is treated like an invalid subscription: it shows the failure
                // feedback and logs the reason "NoNetwork".
                _restoreFailed = true;
                PartnerUtils.PlayerPrefsPendingPartnerFeedback = true;

                PartnerAnalytics.LogSubscriptionRestore(partnerInfo.partnerSku, partnerData.name, partnerData.carrierId, "NoNetwork");

                onError.Fire();

                Debug.Log("[PartnerManager] No Network!");
            };

            // Started only after all three handlers are in place.
            KiwiPurchaseManager.Instance.ValidatePartnerSubscription(partnerInfo.partnerSku, partnerInfo.partnerMsisdn, partnerData.carrierId);
        }
    }

    public static void UnregisterKiwiPurchaseCallbacks()
    {
        KiwiPurchaseManager.Instance.validatePartnerSubscriptionSuccessEvent = null;
        KiwiPurchaseManager.Instance.validatePartnerSubscriptionErrorEvent = null;
        KiwiPurchaseManager.Instance.validatePartnerSubscriptionNoNetworkEvent = null;
    }

    public PartnerData GetCurrentPartnerData()
    {
        return GetPartnerData(_currentpartner);
    }

    /// <summary>
    /// Returns the first entry whose partner equals the argument, or null.
    /// </summary>
    public PartnerData GetPartnerData(Partner partner)
    {
        foreach (PartnerData partnerData in _partners)
        {
            if (partnerData.partner == partner)
            {
                return partnerData;
            }
        }

        return null;
    }

    /// <summary>
    /// Matches when the entry's SKU contains the query as a substring, in array order. For example,
    /// the query "claro" returns the first entry with "claro" anywhere in its SKU. A null or empty
    /// query returns null.
    /// </summary>
    public PartnerData GetPartnerDataFromSku(string sku)
    {
        if (!string.IsNullOrEmpty(sku))
        {
            foreach (PartnerData partnerData in _partners)
            {
                if (partnerData.sku.Contains(sku))
                {
                    return partnerData;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Uses an exact, case-sensitive country-code match. It returns null rather than an empty array
    /// when nothing matches or the code is null or empty.
    /// </summary>
    public PartnerData[] GetPartnerDataFromCountryCode(string countryCode)
    {
        List<PartnerData> partnersFound = new List<PartnerData>();
        if (!string.IsNullOrEmpty(countryCode))
        {
            foreach (PartnerData partnerData in _partners)
            {
                if (partnerData.countryCode.Equals(countryCode))
                {
                    partnersFound.Add(partnerData);
                }
            }

            if (partnersFound.Count >= 1)
            {
                return partnersFound.ToArray();
            }
        }

        return null;
    }
    #endregion

    /// <summary>
    /// One configured partner. Its SKU is searched by substring in GetPartnerDataFromSku.
    /// </summary>
    [Serializable]
    public class PartnerData
    {
        public string name = null;
        public Partner partner = Partner.None;
        public long carrierId = 0;
        public string sku = null;
        public string countryCode = null;
    }

    /// <summary>
    /// Partner details reported by the platform plugin as JSON.
    /// </summary>
    public class PartnerInfo
    {
        public string partnerSku = null;
        public string partnerMsisdn = null;
        public string partnerCarrier = null;

        /// <summary>
        /// Never returns null. Malformed or non-object JSON is logged and leaves all three fields
        /// null.
        /// </summary>
        public static PartnerInfo FromJson(string json)
        {
            Debug.Log("[PartnerManager] PartnerInfoJson: " + json);

            PartnerInfo partnerInfo = new PartnerInfo();

            try
            {
                Dictionary<string, object> partnerInfoJsonDict = Json.Deserialize(json) as Dictionary<string, object>;
                if (partnerInfoJsonDict != null)
                {
                    partnerInfo.partnerSku = DictionaryUtils.GetString(partnerInfoJsonDict, "partner_sku");
                    partnerInfo.partnerMsisdn = DictionaryUtils.GetString(partnerInfoJsonDict, "partner_msisdn");
                    partnerInfo.partnerCarrier = DictionaryUtils.GetString(partnerInfoJsonDict, "partner_carrier");
                }
            }
            catch (Exception e)
            {
                Debug.Log("[PartnerManager] Wrong ParnerInfoJson: " + e.Message);
            }

            return partnerInfo;
        }

        /// <summary>
        /// Only the SKU is checked. An MSISDN or carrier without a SKU still counts as empty.
        /// </summary>
        public bool IsEmpty()
        {
            if (string.IsNullOrEmpty(partnerSku))
            {
                return true;
            }

            return false;
        }
    }

    #region Enums

    /// <summary>
    /// PlayerPrefsLastPartner stores these values as integers, so renumbering them changes what
    /// saved values mean.
    /// </summary>
    public enum Partner
    {
        None = 0,
        OiBR = 1,
        ClaroBR = 2,
        ClaroCO = 3,
        ClaroCL = 4,
        ClaroAR = 5,
        ClaroGT = 6,
        ClaroNI = 7,
        ClaroHN = 8,
        ClaroSV = 9,
        ClaroCR = 10,
        ClaroPE = 11,
        ClaroPEDaily = 12,
        ClaroEC = 13,
        ClaroDO = 14,
        ClaroPA = 15,
        VivoBR = 16, 
        TimBR = 17,
        Media24 = 18,
        NextelBR = 19,
        NextelAR = 20,
        NextelMX = 21,
        NextelPE = 22,
    }

    #endregion

    public bool IsCurrentPartnerChanged()
    {
        // With no current partner this returns false, whatever the last partner was.
        if (_currentpartner == Partner.None)
        {
            // No partner, so do nothing.
            return false;
        }

        if (_currentpartner != _lastPartner)
        {
            // Our partner has changed.
            return true;
        }

        return false;
    }

#region Partner Feedback
    public void ShowPartnerFeedback()
    {
        // The flag is cleared before either popup is chosen. _sku is cleared only after, because
        // both feedback methods read it.
        PartnerUtils.PlayerPrefsPendingPartnerFeedback = false;

        if (_restoreFailed)
        {
            ShowPartnerFailureFeedback();
        }
        else
        {
            ShowPartnerSuccessFeedback();
        }

        _sku = string.Empty;
    }

    private void ShowPartnerSuccessFeedback()
    {
        // For this promo, the dialog opens only when the plugin reports an MSISDN. Otherwise
        // nothing is shown.
        if (PartnerUtils.IsOiXmasPromo(_sku))
        {
            PartnerInfo partnerInfo = _partnerPlugin.GetPartnerInfo();
            if (partnerInfo != null && !string.IsNullOrEmpty(partnerInfo.partnerMsisdn))
            {
                IAccountPlugin accountPlugin = AccountPluginFactory.Create();
                accountPlugin.ShowOiPromotionDialog(partnerInfo.partnerMsisdn);
            }
        }
        else 
        {
            WindowsManager.Instance.ShowPartnerWelcomePopup();
        }
    }

    private void ShowPartnerFailureFeedback()
    {
        // With an empty SKU, a failure shows no feedback at all.
        if (!string.IsNullOrEmpty(_sku))
        {
            if (PartnerUtils.IsOiXmasPromo(_sku))
            {
                IAccountPlugin accountPlugin = AccountPluginFactory.Create();
                accountPlugin.StartAccountFlow();
            }
            else
            {
                WindowsManager.Instance.ShowPartnerRestoreErrorPopup(_sku);
            }
        }
    }

#endregion 

    public bool ShouldIgnoreSegment(MainJsonData.SegmentData.SegmentType type)
    {
        // Only vivo_wagon segments are filtered, and only when the partner is not VivoBR.
        return type == MainJsonData.SegmentData.SegmentType.vivo_wagon && GetPartner() != Partner.VivoBR;
    }
}
