/*
 * Static helpers shared by the partner code. Two PlayerPrefs-backed values hold the last partner
 * and whether partner feedback is pending. There are SKU classification tests and a generic lookup
 * over configuration entries that can each cover several partners.
 */
using System;
using UnityEngine;

public class PartnerUtils
{
    /// <summary>
    /// The exact list that IsClaroKidsSKU compares against.
    /// </summary>
    private static string[] _claroKidsSKU = new string[]
    {
        "com.syvelix.playkids.sbs.claro.1",
        "com.syvelix.playkids.sbs.claro.co.1",
        "com.syvelix.playkids.sbs.claro.cl.1",
        "com.syvelix.playkids.sbs.claro.ar.1",
        "com.syvelix.playkids.sbs.claro.gt.2",
        "com.syvelix.playkids.sbs.claro.ni.2",
        "com.syvelix.playkids.sbs.claro.hn.2",
        "com.syvelix.playkids.sbs.claro.sv.2",
        "com.syvelix.playkids.sbs.claro.cr.2",
        "com.syvelix.playkids.sbs.claro.pe.1",
        "com.syvelix.playkids.sbs.claro.pe.2",
        "com.syvelix.playkids.sbs.porta.ec.2",
        "com.syvelix.playkids.sbs.claro.pa.2",
        "com.syvelix.playkids.sbs.claro.do.2"
    };

    private const string PendingPartnerFeedbackKey = "PendingPartnerFeedback";
    private const string LastPartnerKey = "LastPartnerKey";

    /// <summary>
    /// Stored as the enum's integer value. A missing key reads as None, and each write is saved at
    /// once.
    /// </summary>
    public static PartnerManager.Partner PlayerPrefsLastPartner
    {
        get
        {
            return (PartnerManager.Partner)PlayerPrefs.GetInt(LastPartnerKey, (int)PartnerManager.Partner.None);
        }

        set
        {           
            PlayerPrefs.SetInt(LastPartnerKey, (int)value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Only a stored 1 reads as true. A missing key reads as false.
    /// </summary>
    public static bool PlayerPrefsPendingPartnerFeedback
    {
        get
        {
            return PlayerPrefs.GetInt(PendingPartnerFeedbackKey, 0) == 1;
        }

        set
        {           
            PlayerPrefs.SetInt(PendingPartnerFeedbackKey, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Uses exact, case-sensitive equality against each listed SKU. Prefixes or variants do not
    /// match.
    /// </summary>
    public static bool IsClaroKidsSKU(string sku)
    {
        foreach (string claroKidsSKU in _claroKidsSKU)
        {
            if (sku.Equals(claroKidsSKU))
            {
                return true;
            }
        }

        return false;
    }
    
    public static bool IsOiXmasPromo(string sku)
    {
        return sku.Equals("com.syvelix.playkids.sbs.oi.xmas");
    }

    /// <summary>
    /// A substring test, so any SKU containing ".vivo" anywhere, such as "x.vivo.y", counts.
    /// </summary>
    public static bool IsVivoSku(string sku)
    {
        if (sku.Contains(".vivo"))
        {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// The first entry whose partner list holds the partner, or null.
    /// </summary>
    public static T GetPartnerData<T>(PartnerManager.Partner partner, T[] partners) where T : PartnerBaseData
    {
        // Array.IndexOf searches each entry's partner array. When entries overlap, array order
        // decides which one is returned.
        foreach (T partnerData in partners)
        {
            if (Array.IndexOf(partnerData.Partner, partner) >= 0)
            {
                return partnerData;
            }
        }

        return null;
    }

    /// <summary>
    /// The base for each component's per-partner entries. Its default empty array matches no
    /// partner.
    /// </summary>
    [Serializable]
    public class PartnerBaseData
    {
        [SerializeField]
        private PartnerManager.Partner[] _partner = new PartnerManager.Partner[0];
        
        public PartnerManager.Partner[] Partner
        {
            get
            {
                return _partner;
            }
        }
    }
}
