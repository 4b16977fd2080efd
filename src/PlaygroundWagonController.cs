/*
 * Wagon that sets its localized title after the base Start. SetupWagonSprite restores an opaque
 * white sprite tint and destroys the spin object.
 */
using UnityEngine;

public class PlaygroundWagonController : WagonController
{
    public GameObject _spinObject;
    public SpriteRenderer _sprite;
    public UILabel _title;
    public Sprite _playGroundSelection;


    void Start()
    {
        base.Start();
        _title.text = LocationProvider.Instance.GetString("PlaygroundWagonTitleKey");
        SetupWagonSprite();
    }

    public void SetupWagonSprite()
    {
        if (_sprite != null)
        {
            _sprite.color = new Color(1, 1, 1, 1);
        }
        Destroy(_spinObject);
        _spinObject = null;
    }
}
