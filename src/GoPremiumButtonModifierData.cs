/*
 * Holds designer-set styling for one premium button variant as a Unity asset: a variant kind, tint
 * colors for the background, header and footer text, an icon, and title and message keys. The
 * fields are serialized for the inspector and exposed only through read-only properties.
 */
using UnityEngine;

public class GoPremiumButtonModifierData : ScriptableObject
{
    /// <summary>
    /// Unity serializes enum fields by index, so reordering or inserting members changes which
    /// variant existing assets select.
    /// </summary>
    public enum ModifierType
    {
        Default,
        Christmas,
        Elvivo,
    }

    [SerializeField]
    private ModifierType _type;

    [SerializeField]
    private Color _backgroundTintColor;

    [SerializeField]
    private UIBasicSprite _newIcon;

    [SerializeField]
    private Color _headerTextTintColor;

    [SerializeField]
    private Color _footerTextTintColor;

    [SerializeField]
    private string _titleKey;

    [SerializeField]
    private string _messageKey;

    public ModifierType Type
    {
        get { return _type; }
    }

    public Color BackgroundTintColor
    {
        get { return _backgroundTintColor; }
    }

    public UIBasicSprite NewIcon
    {
        get { return _newIcon; }
    }

    public Color HeaderTextTintColor
    {
        get { return _headerTextTintColor; }
    }

    public Color FooterTextTintColor
    {
        get { return _footerTextTintColor; }
    }

    public string TitleKey
    {
        get { return _titleKey; }
    }

    public string MessageKey
    {
        get { return _messageKey; }
    }
}
