/*
 * Builds a night and a day gradient background in Awake, each from three colours over the same
 * rectangle, and parents both under this object. It shows one of them when the day-cycle manager
 * calls HandleNight or HandleDay. Listening is registered in OnEnable and removed in OnDisable, so
 * those calls only arrive while this component is enabled. Nothing in Awake deactivates either
 * gradient, so both stay active until the first call.
 */
using UnityEngine;

public class NewPlaygroundBackgroundController : MonoBehaviour, Syvelix.BravaVo.IDayCycleListener {
    private const int GradientLayer = 7;

    private GameObject _nightGradient;
    private GameObject _dayGradient;

    public Material _material;
    /// <summary>
    /// Passed to CreateGradientMesh as the begin and end points of both gradients, so both cover
    /// the same area.
    /// </summary>
    private Vector2 _gradientBegin = new Vector2(-3.0f, -1.2f);
    private Vector2 _gradientEnd = new Vector2(3.0f, 0.58f);

    private Color _dayBottomColor = new Color(0.992f, 0.984f, 0.737f, 1.0f);
    private Color _dayMiddleColor = new Color(0.753f, 0.969f, 0.925f, 1.0f);
    private Color _dayTopColor = new Color(0.376f, 0.859f, 0.906f, 1.0f);

    private Color _nightBottomColor = new Color(1.0f, 0.984f, 0.718f, 1.0f);
    private Color _nightMiddleColor = new Color(0.156f, 0.278f, 0.584f, 1.0f);
    private Color _nightTopColor = new Color(0.039f, 0.058f, 0.321f, 1.0f);



    void Awake() {
        // The colours are passed top, middle, bottom, the reverse of their declaration order.
        _nightGradient = Syvelix.BravaVo.GraphicUtils.CreateGradientObject(
                Syvelix.BravaVo.GraphicUtils.CreateGradientMesh(_nightTopColor, _nightMiddleColor, _nightBottomColor, _gradientBegin, _gradientEnd),
                _material,
                GradientLayer);

        _nightGradient.transform.SetParentAndCopyTransform(this.transform);

        _dayGradient = Syvelix.BravaVo.GraphicUtils.CreateGradientObject(
                Syvelix.BravaVo.GraphicUtils.CreateGradientMesh(_dayTopColor, _dayMiddleColor, _dayBottomColor, _gradientBegin, _gradientEnd),
                _material,
                GradientLayer);

        _dayGradient.transform.SetParentAndCopyTransform(this.transform);

        _nightGradient.layer = this.gameObject.layer;
        _dayGradient.layer = this.gameObject.layer;

        _nightGradient.tag = "NotDisable";
        _dayGradient.tag = "NotDisable";

        // X and Y are tripled relative to the transform copied from the parent, and the zero Z
        // flattens depth.
        _nightGradient.transform.localScale = new Vector3(3.0f, 3.0f, 0.0f);
        _dayGradient.transform.localScale = new Vector3(3.0f, 3.0f, 0.0f);
    }

    void OnEnable() {
        DayCycleManager.RegisterWorldTimeListener(this);
    }

    void OnDisable() {
        DayCycleManager.UnregisterWorldTimeListener(this);
    }

    public void HandleNight() {
        // True unless night is already shown and day hidden, which avoids redundant SetActive
        // calls. It uses activeInHierarchy, so under an inactive parent both read false and the
        // calls repeat.
        if(!_nightGradient.activeInHierarchy || _dayGradient.activeInHierarchy) {
            _nightGradient.SetActive(true);
            _dayGradient.SetActive(false);
        }
    }

    public void HandleDay() {
        // Mirror of HandleNight: only switches when the pair is not already day-on and night-off.
        if(_nightGradient.activeInHierarchy || !_dayGradient.activeInHierarchy) {
            _nightGradient.SetActive(false);
            _dayGradient.SetActive(true);
        }
    }
}
