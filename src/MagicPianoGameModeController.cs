/*
 * Hooks every MagicPianoButton in _buttons to one handler that raises ButtonClicked only for the
 * first click after each enable, so repeated taps notify listeners once. With _resize set, Awake
 * also works out a button width from the camera's right screen edge.
 */
using UnityEngine;

public class MagicPianoGameModeController : MonoBehaviour {
    public Camera _camera;
    public GameObject[] _buttons;
    public GameObject _root;
    public bool _resize;
    /// <summary>
    /// Cleared in OnEnable; stays true after the first click so later clicks are ignored.
    /// </summary>
    bool _buttonClicked = false;

    public System.Action ButtonClicked;
    // Use this for initialization
    void Awake () {

        foreach (GameObject buttonStructure in _buttons) {
            MagicPianoButton button = buttonStructure.GetComponent<MagicPianoButton>();
            button.ButtonClicked = NotifyButtonClicked;
        }

        if (_resize) {
            Vector3 screenRightEdge = _camera.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0));

            float scaleX = _root.transform.localScale.x;
            // Twice the world x of the right screen edge, divided by the root's x scale, is the
            // full screen width in root units when the camera is centred on x = 0.
            float rightDistance = 2 * screenRightEdge.x / scaleX;

            float numberOfButtons = _buttons.Length;
            float spaceBetweenButtons = 3.0f;
            // For example, rightDistance 100 with 4 buttons gives (100 − 3 × 1.5) / 4 = 23.875,
            // doubled to 47.75.
            float buttonWidth = ((rightDistance - ((numberOfButtons - 1) * (spaceBetweenButtons / 2))) / numberOfButtons);
            buttonWidth *= 2;
        }
	}
	
    void OnEnable()
    {
        _buttonClicked = false;
    }

    void NotifyButtonClicked()
    {
        if (!_buttonClicked)
        {
            _buttonClicked = true;
            ButtonClicked.Fire();
        }
    }
}
