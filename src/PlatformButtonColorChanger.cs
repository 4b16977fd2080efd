/*
 * Restyles one button sprite for a carrier. Each carrier method tints the sprite with that
 * carrier's colour, hides the default text and shows that carrier's logo. The default method shows
 * the text again and restores the default colour.
 */
using UnityEngine;

public class PlatformButtonColorChanger : MonoBehaviour {
    
    [SerializeField]
    private Color _defaultCarrier;

    [SerializeField]
    private UILabel _defaultText;

    [SerializeField]
    private Color _claro;
    
    [SerializeField]
    private GameObject _claroLogo;

    [SerializeField]
    private Color _symetix;

    [SerializeField]
    private GameObject _symetixLogo;

    [SerializeField]
    private Color _cybeno;

    [SerializeField]
    private GameObject _cybenoLogo;

    [SerializeField]
    private UISprite _targetButton;

    public void EnableClaroButton()
    {
        _targetButton.color = _claro;
        _defaultText.gameObject.SetActive(false);
        _claroLogo.SetActive(true);
    }

    public void EnableCybenoButton()
    {
        _targetButton.color = _cybeno;
        _defaultText.gameObject.SetActive(false);
        _cybenoLogo.SetActive(true);
    }

    public void EnableSymetixButton()
    {
        _targetButton.color = _symetix;
        _defaultText.gameObject.SetActive(false);
        _symetixLogo.SetActive(true);
    }

    /// <summary>
    /// Logo objects are not touched here, and the carrier methods do not hide each other's logos,
    /// so switching styles on the same instance leaves earlier logos active.
    /// </summary>
    public void EnableDefaultButton()
    {
        _defaultText.gameObject.SetActive(true);
        _targetButton.color = _defaultCarrier;
    }
}
