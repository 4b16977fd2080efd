/*
 * Coroutine that runs during an active sponsored session. It activates the logo object configured
 * for the current sponsor and fades the panel in, then optionally holds it and fades it out. With
 * no session, no matching sponsor or no logo, it ends at once.
 */
using System;
using System.Collections;
using UnityEngine;

public class SponsorLogo : MonoBehaviour
{
    [SerializeField]
    private UIPanel _sponsorLogo = null;

    [SerializeField]
    private Sponsor[] _sponsors = null;

    public IEnumerator StartFadeSequence(bool fadeOut = true)
    {
        if (SponsoredSession.IsSponsoredSession())
        {
            string currentSponsorId = SponsoredSession.GetSponsor();
            // Array.Find returns the first sponsor with an equal id, or null.
            Sponsor sponsor = Array.Find<Sponsor>(_sponsors, (element) => element.SponsorId == currentSponsorId);

            if (sponsor != null && sponsor.Logo != null)
            {
                sponsor.Logo.ForceSetActive(true);

                // With fadeOut the sequence takes about 2 seconds: 0.5 fading in, 1 holding, 0.5
                // fading out. Without fadeOut the panel stays visible.
                yield return StartCoroutine(_sponsorLogo.AlphaFade(0.0f, 1.0f, 0.5f));

                if (fadeOut)
                {
                    yield return new WaitForSeconds(1.0f);

                    yield return StartCoroutine(_sponsorLogo.AlphaFade(1.0f, 0.0f, 0.5f));
                }
            }
        }
    }

    [Serializable]
    public class Sponsor
    {
        [SerializeField]
        private string _sponsorId = null;
        [SerializeField]
        private GameObject _logo = null;

        public string SponsorId
        {
            get
            {
                return _sponsorId;
            }
        }

        public GameObject Logo
        {
            get
            {
                return _logo;
            }
        }
    }
}
