/*
 * Drives the loading screen's visuals: a message and percentage label, a logo fade-out, an
 * optional sponsor logo sequence, and the reveal of an animated scene with a background fade-in.
 * ShowLittleWorld and StartSponsorLogoSequence are coroutines that yield on nested StartCoroutine
 * calls, so each step finishes before the next begins. Awake hides the animation and blanks both
 * labels until a caller fills them.
 */
using System.Collections;
using UnityEngine;

public class LoadingController : MonoBehaviour {
    public UILabel _messageLabel;
    public UILabel _progressLabel;
    public Camera _camera;
    public SpriteRenderer _logoSpriteRender;
    public SponsorLogo _sponsorLogo;
    public float _fadeTime = 1.0f;
    public UITexture _background;

    public SkeletonAnimation _littleWorldSkeletonAnimation;

    private void Awake() {
        _littleWorldSkeletonAnimation.gameObject.SetActive(false);
        _messageLabel.text = string.Empty;
        _progressLabel.text = string.Empty;
    }

    public void SetMesage(string message) {
        _messageLabel.text = message;
    }

    public void SetProgress(float progress) {
        // Truncates rather than rounds, so 0.456 becomes 45 and shows as 45%.
        _progressLabel.text = string.Format("{0}%", (int)(progress * 100));
    }

    public IEnumerator ShowLittleWorld() {
        yield return new WaitForSeconds(2.0f);
        yield return StartCoroutine(LogoFadeOut(0.5f));
        HidePartnerLogo(PartnerManager.Partner.Media24);
        yield return StartCoroutine(_sponsorLogo.StartFadeSequence(true));

        // Awake deactivated this object, and it is turned on only after the sponsor sequence. It
        // then plays start once and queues idle to loop with no delay.
        _littleWorldSkeletonAnimation.gameObject.ForceSetActive(true);
        _littleWorldSkeletonAnimation.state.SetAnimation(0, "start", false);
        _littleWorldSkeletonAnimation.state.AddAnimation(0, "idle", true, 0f);

        yield return StartCoroutine(BackgroundColorFade(1.0f));
    }

    /// <summary>
    /// The argument is not read; the logo is hidden when the current partner is Media24 or the
    /// device location code is "ZA".
    /// </summary>
    private void HidePartnerLogo(PartnerManager.Partner partner) {
        var currentPartner = PartnerManager.Instance.GetPartner();
        var plugin = LocationResolverPluginFactory.Create();
        if (currentPartner == PartnerManager.Partner.Media24 || plugin.RetrieveDeviceLocationCode().Equals("ZA")) {
            GameObject partnerGo = GameObject.FindGameObjectWithTag(PartnerLogo.Tag);
            if (partnerGo != null) {
                PartnerLogo logo = partnerGo.GetComponent<PartnerLogo>();
                logo.Hide();
            }
        }
    }

    public IEnumerator StartSponsorLogoSequence() {
        // Outside a sponsored session the coroutine ends at once, with no wait and no logo fade.
        if (SponsoredSession.IsSponsoredSession()) {
            yield return new WaitForSeconds(2.0f);
            yield return StartCoroutine(LogoFadeOut(0.5f));

            yield return StartCoroutine(_sponsorLogo.StartFadeSequence(false));
        }
    }

    private IEnumerator BackgroundColorFade(float fadeTime) {
        Color alpha0 = Color.white;
        alpha0.a = 0.0f;

        Color alpha1 = Color.white;
        alpha1.a = 1.0f;

        float currentTime = 0.0f;
        // The last frame can push currentTime past fadeTime, making the factor above 1. Color.Lerp
        // clamps it, so the background ends fully opaque.
        while (currentTime < fadeTime) {
            currentTime += Time.deltaTime;
            _background.color = Color.Lerp(alpha0, alpha1, currentTime / fadeTime);
            yield return null;
        }
    }

    private IEnumerator LogoFadeOut(float fadeTime) {
        Color color0 = Color.white;
        Color color1 = Color.white;
        color1.a = 0f;

        float currentTime = 0.0f;
        while (currentTime < fadeTime) {
            currentTime += Time.deltaTime;
            _logoSpriteRender.color = Color.Lerp(color0, color1, currentTime / fadeTime);
            yield return null;
        }
    }
}
