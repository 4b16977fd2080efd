/*
 * On/off toggle that shows one of two sprites: a tap flips CurrentState and notifies the listener,
 * while a press that drags too far is ignored.
 */
using UnityEngine;

[System.Serializable]
public class ToggleButton : MonoBehaviour
{
    public UISprite _enabled;
    public UISprite _disabled;

    private bool _currentState;

    public UIPanel _uiPanel;

    public System.Action _touchNotification;

    float _deltaX = 0;
    float _deltaY = 0;

    public bool CurrentState
    {
        get { return _currentState; }
        set
        {
            _currentState = value;
            _enabled.gameObject.SetActive(_currentState);
            _disabled.gameObject.SetActive(!_currentState);

            if (_uiPanel != null)
            {
                _uiPanel.Refresh();
            }
        }
    }

    void Start()
    {
        _enabled.gameObject.SetActive(_currentState);
        _disabled.gameObject.SetActive(!_currentState);
    }

    void OnPress(bool isDown)
    {
        if (isDown)
        {
            _deltaX = 0;
            _deltaY = 0;
        }
        else
        {
            // Drag is summed since press-down; a release counts as a tap only within 140 units
            // horizontally and 35 vertically, so scrolling across the button does not flip it.
            if (Mathf.Abs(_deltaX) < 140 && Mathf.Abs(_deltaY) < 35)
            {
                // Goes through the property so the sprites and panel update together.
                CurrentState = !_currentState;
                if (_touchNotification != null)
                {
                    _touchNotification();
                }
            }
        }
    }

    void OnDrag(Vector2 delta)
    {
        _deltaX += delta.x;
        _deltaY += delta.y;
    }
}
