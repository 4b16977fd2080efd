/*
 * Handles one key of an on-screen keypad that edits either a phone entry (area-code label followed
 * by number label) or a PIN label. A press swaps the normal and pressed sprites and the label
 * colour, then Type applies one step: it appends _input, or deletes when _input is empty, which
 * makes the key a backspace. While a backspace key stays held, Update repeats the deletion after a
 * delay. Every path shows the hint label again once the relevant field is empty. The limits it
 * enforces are pushed in by PhoneInputResizer through the two setters.
 */
using UnityEngine;

public class Key : MonoBehaviour
{
	public enum KeyboardMode
	{
		Phone = 0,
		PinCode = 1
	}

    /// <summary>
    /// Chooses which labels Type and Update edit: _ddd and _phone in Phone mode, _pinCode in any
    /// other mode.
    /// </summary>
    public KeyboardMode _keyboardMode;
    public UIPanel _panel;
    public UILabel _buttonLabel;
    public Color _normalLabelColor;
    public Color _pressedLabelColor;

    public UISprite _normal;
    public UISprite _pressed;
    /// <summary>
    /// Text appended on each press; an empty string turns this key into a backspace key.
    /// </summary>
    public string _input;
    public UILabel _hint;

    public UILabel _ddd;
    public UILabel _phone;
    public UILabel _pinCode;

    private bool _isPressed;
    /// <summary>
    /// Seconds the backspace key has been held; repetition starts once this reaches _startTime.
    /// </summary>
    private float _time;
    /// <summary>
    /// Seconds since the last repeated deletion, compared against _speed. It is seeded with _speed
    /// on press, so the first repeat fires as soon as _startTime is reached: about 0.5 s after the
    /// press, then about every 0.25 s.
    /// </summary>
    private float _speedCounter;
    private float _startTime = 0.5f;
    private float _speed = 0.25f;

    /// <summary>
    /// Maximum lengths of the area code and the number; a _dddLength of zero means the phone entry
    /// has no area-code part.
    /// </summary>
    private int _dddLength = 2;
    private int _phoneLength = 10;

    /// <summary>
    /// Write-only; set for every key by PhoneInputResizer.Resize.
    /// </summary>
    public int DddLenght
    {
        set { _dddLength = value; }
    }
    public int PhoneLength
    {
        set { _phoneLength = value; }
    }

    void OnEnable()
    {
        _normal.gameObject.SetActive(true);
        _pressed.gameObject.SetActive(false);
        _buttonLabel.color = _normalLabelColor;
    }

    void OnPress(bool p_isPressed)
    {
        _isPressed = p_isPressed;
        
        // Resets both repeat timers and performs the first action at once, so a tap types or
        // deletes exactly one character; Update adds repeats only for backspace.
        if (_isPressed)
        {
            _time = 0;
            _speedCounter = _speed;
            _normal.gameObject.SetActive(false);
            _pressed.gameObject.SetActive(true);
            _buttonLabel.color = _pressedLabelColor;
            Type();
        }
        else
        {
            _normal.gameObject.SetActive(true);
            _pressed.gameObject.SetActive(false);
            _buttonLabel.color = _normalLabelColor;
        }
    }

    /// <summary>
    /// Phone mode fills the area code up to _dddLength, then the number up to _phoneLength.
    /// Backspace trims the number first and falls back to the area code once the number is empty.
    /// Example with lengths 2 and 10: typing 1, 1, 9 gives area code "11" and number "9".
    /// </summary>
    private void Type()
    {
        if (_keyboardMode == KeyboardMode.Phone)
        {
            string ddd = _ddd.text;
            string phone = _phone.text;

            bool hasDdd = _dddLength > 0;
            int phoneLength = _phoneLength;
            int dddLength = _dddLength;

            //Remove hint msg if first key pressed is not 'back'
            if (_input != string.Empty)
            {
                // Runs before the edit, so the hint hides on the first character typed into an
                // empty entry, while a backspace on an empty entry leaves it shown.
                if ((hasDdd && ddd.Length == 0) || (!hasDdd && phone.Length == 0))
                {
                    _hint.gameObject.SetActive(false);
                }
            }
            
            // While the area code is not full, the number is still empty, so characters and
            // backspace both act on the area code.
            if (hasDdd && ddd.Length < dddLength)
            {
                if (_input == string.Empty && ddd.Length > 0) //'Back' button
                {
                    _ddd.text = _ddd.text.Substring(0, ddd.Length - 1);
                }
                else if (_input != string.Empty) //Input button
                {
                    _ddd.text += _input;
                }
            }
            else if (phone.Length < phoneLength)
            {
                // The area code is full when this branch is reached, so backspace on an empty
                // number removes the last area-code digit. Example: "11" and "" become "1", and
                // the next digit goes back into the area code.
                if (_input == string.Empty && phone.Length == 0 && hasDdd != false) //'back' button
                {
                    _ddd.text = _ddd.text.Substring(0, ddd.Length - 1);
                }
                else if (_input == string.Empty && phone.Length > 0) //'Back' button
                {
                    _phone.text = _phone.text.Substring(0, phone.Length - 1);
                }
                else if (_input != string.Empty) //Input button
                {
                    _phone.text += _input;
                }
            }
            else if (phone.Length == phoneLength && _input == string.Empty) //'Back' button
            {
                // When the number is full, only backspace has an effect; further characters are
                // ignored.
                _phone.text = _phone.text.Substring(0, phone.Length - 1);
            }
            
            //Refresh hint msg activation once we deleted the last number with the 'back' button
            ddd = _ddd.text;
            phone = _phone.text;

            // Uses the labels re-read after the edit, so the hint returns as soon as the last
            // character is deleted, and the panel is refreshed.
            if ((hasDdd && ddd.Length == 0) || (!hasDdd && phone.Length == 0))
            {
                _hint.gameObject.SetActive(true);
                _panel.Refresh();
            }
        }
        else //PinCode
        {
            string pinCode = _pinCode.text;

            //Remove hint msg if first key pressed is not 'back'
            if (_input != string.Empty && pinCode.Length == 0)
            {
                _hint.gameObject.SetActive(false);
            }

            if (_input == string.Empty && pinCode.Length > 0) //'Back' button
            {
                _pinCode.text = _pinCode.text.Substring(0, pinCode.Length - 1);
            }
            else if (_input != string.Empty && pinCode.Length < 4) //Input button
            {
                // The PIN is capped at four characters; extra digits are ignored.
                _pinCode.text += _input;
            }

            //Refresh hint msg activation once we deleted the last number with the 'back' button
            pinCode = _pinCode.text;

            if (pinCode.Length == 0)
            {
                _hint.gameObject.SetActive(true);
                _panel.Refresh();
            }
        }
    }

    /// <summary>
    /// Repeats deletion only for a held backspace key; character keys never repeat. The timers
    /// advance only while there is text to delete.
    /// </summary>
    void Update()
    {
        if (_isPressed && _input == string.Empty) //If it is the 'back' button
        {
            if (_keyboardMode == KeyboardMode.Phone)
            {
                string ddd = _ddd.text;
                string phone = _phone.text;

                // Repeats only while the area code is non-empty. Each repeat removes a character
                // from the number first, then from the area code, and the hint returns when the
                // area code becomes empty.
                if (ddd.Length > 0) //'Back' button
                {
                    if (_time >= _startTime && _speedCounter >= _speed)
                    {
                        _speedCounter = 0;

                        if (phone.Length > 0) //'Back' button
                        {
                            _phone.text = _phone.text.Substring(0, _phone.text.Length - 1);
                        }
                        else //'Back' button
                        {
                            _ddd.text = _ddd.text.Substring(0, _ddd.text.Length - 1);
                        }

                        ddd = _ddd.text;
                        if (ddd.Length == 0)
                        {
                            _hint.gameObject.SetActive(true);
                            _panel.Refresh();
                        }
                    }

                    _time += Time.deltaTime;
                    _speedCounter += Time.deltaTime;
                }
            }
            else //PinCode
            {
                string pinCode = _pinCode.text;

                // Works like the phone branch with a single field: it repeats while the PIN has
                // characters and shows the hint once it is emptied.
                if (pinCode.Length > 0) //'Back' button
                {
                    if (_time >= _startTime && _speedCounter >= _speed)
                    {
                        _speedCounter = 0;
                        _pinCode.text = _pinCode.text.Substring(0, _pinCode.text.Length - 1);
                        pinCode = _pinCode.text;

                        //Refresh hint msg activation once we deleted the last number with the 'back' button
                        if (pinCode.Length == 0)
                        {
                            _hint.gameObject.SetActive(true);
                            _panel.Refresh();
                        }
                    }

                    _time += Time.deltaTime;
                    _speedCounter += Time.deltaTime;
                }
            }
        }
    }
}
