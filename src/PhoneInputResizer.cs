/*
 * Sizes the phone entry field to the configured area-code and number lengths and passes those
 * lengths to every Key, so the field width and the keypad limits agree.
 */
using UnityEngine;

public class PhoneInputResizer : MonoBehaviour
{
    public UISprite _inputBack;
    public UILabel _hint;
    public UILabel _ddd;
    public UILabel _phone;
    public UISprite _normal;
    public UISprite _pressed;
    public BoxCollider _buttonCollider;
    public Key[] _keys;

    /// <summary>
    /// The width is the phone label's width times the total character count plus two spare slots.
    /// Example: label width 20 with lengths 2 and 10 gives 20 × 14 = 280 for the background, both
    /// sprites and the collider. The area code goes half a slot from the left edge (10 − 140 =
    /// −130), and the number at 140 − 20 × 10.5 = −70.
    /// </summary>
    public void Resize(int dddLength, int phoneLength)
    {
        float basicSize = _phone.localSize.x;
        float resizedSize = basicSize * (dddLength + phoneLength + 2);

        _inputBack.width = (int)resizedSize;
        _normal.width = (int)resizedSize;
        _pressed.width = (int)resizedSize;
        _buttonCollider.size = new Vector3((int)resizedSize, _buttonCollider.size.y, _buttonCollider.size.z);

        Vector3 DDDPosition = _ddd.transform.localPosition;
        Vector3 PhonePosition = _phone.transform.localPosition;

        _ddd.transform.localPosition = new Vector3((basicSize * 0.5f) - (resizedSize / 2.0f), DDDPosition.y, DDDPosition.z);
        _phone.transform.localPosition = new Vector3((resizedSize * 0.5f) - (basicSize * (phoneLength + 0.5f)), PhonePosition.y, PhonePosition.z);

        foreach (Key key in _keys)
        {
            key.DddLenght = dddLength;
            key.PhoneLength = phoneLength;
        }
    }
}
