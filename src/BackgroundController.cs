/*
 * Draws a sky backdrop that switches between a day look and a night look. Awake builds two
 * three-colour gradient meshes with the same bounds, material and render layer, parents both under
 * this object and tags them so they stay for the whole scene. While enabled the component listens
 * to the day cycle manager. Each HandleDay or HandleNight call shows one gradient, hides the other
 * and tints the solid background with the matching top colour.
 */
using UnityEngine;
using Syvelix.BravaVo;

public class BackgroundController : MonoBehaviour, IDayCycleListener
{
    private const int GradientLayer = 9;

    private GameObject _nightGradient;
    private GameObject _dayGradient;

    /// <summary>
    /// Both gradient meshes span this rectangle, so the day and night versions overlap exactly and
    /// only one should be active at a time.
    /// </summary>
    private Vector2 _gradientBegin = new Vector2(-3.0f, -1.2f);
    private Vector2 _gradientEnd = new Vector2(3.0f, 0.58f);

    public GameObject _solidBackground;
    public Material _material;

    private Color _dayBottomColor = new Color(253.0f / 255.0f, 251.0f / 255.0f, 188.0f / 255.0f, 1.0f);
    private Color _dayMiddleColor = new Color(192.0f / 255.0f, 247.0f / 255.0f, 236.0f / 255.0f, 1.0f);
    private Color _dayTopColor = new Color(96.0f / 255.0f, 219.0f / 255.0f, 231.0f / 255.0f, 1.0f);
    private Color _nightBottomColor = new Color(255.0f / 255.0f, 251.0f / 255.0f, 183.0f / 255.0f, 1.0f);
    private Color _nightMiddleColor = new Color(40.0f / 255.0f, 71.0f / 255.0f, 149.0f / 255.0f, 1.0f);
    private Color _nightTopColor = new Color(10.0f / 255.0f, 15.0f / 255.0f, 82.0f / 255.0f, 1.0f);

    void Awake()
    {
        // Both gradients stay active after Awake until the first HandleDay or HandleNight call
        // picks one.
        _nightGradient = GraphicUtils.CreateGradientObject(
                            GraphicUtils.CreateGradientMesh(_nightTopColor, _nightMiddleColor, _nightBottomColor, _gradientBegin, _gradientEnd),
                            _material, 
                            GradientLayer);
        _nightGradient.transform.parent = transform;
        // Only z is reset to 0 after parenting, which puts the gradient on this object's plane
        // while keeping its x and y.
        _nightGradient.transform.localPosition = new Vector3(_nightGradient.transform.localPosition.x, 
                                                             _nightGradient.transform.localPosition.y,
                                                             0.0f);

        _dayGradient = GraphicUtils.CreateGradientObject(
                            GraphicUtils.CreateGradientMesh(_dayTopColor, _dayMiddleColor, _dayBottomColor, _gradientBegin, _gradientEnd),
                            _material, 
                            GradientLayer);
        _dayGradient.transform.parent = transform;
        _dayGradient.transform.localPosition = new Vector3(_dayGradient.transform.localPosition.x, 
            _dayGradient.transform.localPosition.y,
            0.0f);

        //nao pode serem deletados e tem que funcionar durante a cena toda
        _nightGradient.tag = "NotDisable";
        _dayGradient.tag = "NotDisable";
    }

	void OnEnable()
	{
        ///trocar imagens de fundo na troca dos tipos de dia
        DayCycleManager.RegisterWorldTimeListener(this);
	}

	void OnDisable()
	{
        DayCycleManager.UnregisterWorldTimeListener(this);
	}

    public void HandleNight()
    {
        _nightGradient.SetActive(true);
        _dayGradient.SetActive(false);
        // Reading Renderer.material gives this renderer its own material instance, so the tint
        // does not change other objects that share the material.
        _solidBackground.gameObject.GetComponent<Renderer>().material.color = _nightTopColor;
    }

    public void HandleDay()
    {
        _nightGradient.SetActive(false);
        _dayGradient.SetActive(true);
        _solidBackground.gameObject.GetComponent<Renderer>().material.color = _dayTopColor;
    }
}
