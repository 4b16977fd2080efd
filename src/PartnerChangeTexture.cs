/*
 * At Start, replaces the UITexture's texture with the one configured for the current partner. The
 * texture stays unchanged when there is no partner or no entry matches.
 */
using System;
using UnityEngine;

public class PartnerChangeTexture : MonoBehaviour
{
    [SerializeField]
    private UITexture _uiTexture = null;
    [SerializeField]
    private PartnerData[] _partners = null;

    private void Start()
    {
        PartnerManager.Partner partner = PartnerManager.Instance.GetPartner();

        if (partner != PartnerManager.Partner.None)
        {
            PartnerData PartnerData = GetPartnerData(partner);
            
            if (PartnerData != null)
            {
                _uiTexture.mainTexture = PartnerData.Texture;
            }
        }
    }

    /// <summary>
    /// Scans the whole array without stopping, so when several entries name the same partner the
    /// last one wins. It returns null when none match. Unlike PartnerUtils.GetPartnerData, each
    /// entry here holds a single partner.
    /// </summary>
    private PartnerData GetPartnerData(PartnerManager.Partner partner)
    {
        PartnerData partnerDataFound = null;
        
        foreach (PartnerData partnerData in _partners)
        {
            if (partnerData.Partner == partner)
            {
                partnerDataFound = partnerData;
            }
        }
        
        return partnerDataFound;
    }

    #region Nested Types
    /// <summary>
    /// An inspector-set pairing of one partner with its texture. Its default partner None is never
    /// looked up, because Start skips None.
    /// </summary>
    [Serializable]
    public class PartnerData
    {
        [SerializeField]
        private PartnerManager.Partner _partner = PartnerManager.Partner.None;
        [SerializeField]
        private Texture _texture = null;

        public PartnerManager.Partner Partner
        {
            get
            {
                return _partner;
            }
        }

        public Texture Texture
        {
            get
            {
                return _texture;
            }
        }
    }
    #endregion
}
