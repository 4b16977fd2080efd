/*
 * At Start, sets the label to the current partner's localized string with the partner's configured
 * name formatted into it. It needs both PartnerManager's entry for the partner and this
 * component's own entry. If either is missing, the label keeps its text.
 */
using System;
using UnityEngine;

public class PartnerSetText : MonoBehaviour
{
    [SerializeField]
    private UILabel _uiLabel = null;
    [SerializeField]
    private PartnerData[] _partners = null;

    private void Start()
    {
        PartnerManager.Partner partner = PartnerManager.Instance.GetPartner();

        if (partner != PartnerManager.Partner.None)
        {
            // Supplies the display name. This component's own entries only supply the localization
            // key.
            PartnerManager.PartnerData partnerDataNames = PartnerManager.Instance.GetCurrentPartnerData();

            if (partnerDataNames != null)
            {
                PartnerData partnerData = PartnerUtils.GetPartnerData<PartnerData>(partner, _partners);

                if (partnerData != null)
                {
                    // The partner name fills the {0} placeholder of the localized string.
                    _uiLabel.text = string.Format(LocationProvider.Instance.GetString(partnerData.LocalizedKey), partnerDataNames.name);
                }
            }
        }
    }

#region Nested Types
    
    [Serializable]
    public class PartnerData : PartnerUtils.PartnerBaseData
    {
        [SerializeField]
        private string _localizedKey = string.Empty;

        public string LocalizedKey
        {
            get
            {
                return _localizedKey;
            }
        }
    }
    #endregion
}
