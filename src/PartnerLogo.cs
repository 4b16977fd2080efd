/*
 * Shows the current partner's logo sprite at Start. When the content location is not resolved, it
 * uses the device country code instead of PartnerManager. It then places the logo under the
 * entry's own anchor or the default anchor and applies the entry's scale. Other code can ask
 * whether a partner has an entry, run the attached animation to its end, or hide the logo.
 */
using System;
using System.Collections;
using UnityEngine;

public class PartnerLogo : MonoBehaviour
{
    public static string Tag = "PartnerLogo";

    [SerializeField]
    private SpriteRenderer _logo = null;

    [SerializeField]
    private Transform _defaultAnchor = null;

    [SerializeField]
    private PartnerData[] _partners = null;

    [SerializeField]
    private Animation _animation = null;

    private void Start()
    {
        PartnerManager.Partner currentpartner = PartnerManager.Instance.GetPartner();

        // In this case the PartnerManager value is discarded completely, and the country-code
        // result may be None.
        if (!LocationProvider.Instance.ContentLocationResolved)
        {
            currentpartner = GetPartnerByCountryCode();
        }

        if (currentpartner != PartnerManager.Partner.None)
        {
            PartnerData partnerData = PartnerUtils.GetPartnerData<PartnerData>(currentpartner, _partners);
            if (partnerData != null)
            {
                _logo.sprite = partnerData.Logo;

                // With neither anchor set, the logo keeps its parent and position. Otherwise it is
                // centred on the chosen anchor, and the entry's own anchor takes precedence.
                if(partnerData.position != null || _defaultAnchor != null)
                {
                    _logo.transform.parent = partnerData.position != null ? partnerData.position : _defaultAnchor;
                    _logo.transform.localPosition = Vector3.zero;
                }
                // Applied even without an anchor. An entry left at the default scale of
                // Vector3.zero shrinks the logo to nothing.
                _logo.transform.localScale = partnerData.Scale;
            }
        }
    }

    private PartnerManager.Partner GetPartnerByCountryCode()
    {
        ILocationResolverPlugin locationResolverPlugin = LocationResolverPluginFactory.Create();
        string alphaCountryCode = locationResolverPlugin.RetrieveDeviceLocationCode();

        // Only "ZA" maps to a partner (Media24). Every other code gives None, so no logo is
        // applied.
        if(alphaCountryCode.Equals("ZA"))
        {
            return PartnerManager.Partner.Media24;
        }

        return PartnerManager.Partner.None;        
    }

    public bool HasPartnerData(PartnerManager.Partner partner)
    {
        return PartnerUtils.GetPartnerData<PartnerData>(partner, _partners) != null;
    }

    public IEnumerator PlayUntilTheEnd()
    {
        // Waits until the coroutine from the Animation's PlayUntilTheEnd completes before this one
        // ends.
        yield return StartCoroutine(_animation.PlayUntilTheEnd());
    }

    public void Hide()
    {
        _logo.enabled = false;
    }

#region Nested Types
    
    [Serializable]
    public class PartnerData : PartnerUtils.PartnerBaseData
    {
        [SerializeField]
        private Sprite _logo = null;
        [SerializeField]
        private Vector3 _scale = Vector3.zero;
        /// <summary>
        /// An optional per-entry anchor. When null, Start falls back to _defaultAnchor.
        /// </summary>
        public Transform position = null;

        public Sprite Logo
        {
            get
            {
                return _logo;
            }
        }

        public Vector3 Scale
        {
            get
            {
                return _scale;
            }
        }
    }
    #endregion
}
