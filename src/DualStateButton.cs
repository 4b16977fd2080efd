/*
 * Two-state button drawn with one normal/pressed sprite pair per state, where only the current
 * state's pair is visible. Pressing down swaps the current pair to its pressed sprite, and
 * releasing toggles the state, which shows the other pair's normal sprite. SetOn and SetOff let
 * callers force a state, optionally in its pressed look.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class DualStateButton : FeatureBase
{
    [SerializeField]
    private SpritePair PairOn;
    [SerializeField]
    private SpritePair PairOff;

    /// <summary>
    /// Estado atual do botão.
    /// </summary>
    private State _currentState;

    /// <summary>
    /// Enum simples para representar o estado do botão.
    /// </summary>
    private enum State
    {
        On,
        Off
    }

    public UIPanel _uiPanel;

	[System.Serializable]
	private class SpritePair
	{
		public UIBasicSprite normal;
		public UIBasicSprite pressed;

		public void Enable(bool isPressed = false)
		{
			normal.enabled = !isPressed;
			pressed.enabled = isPressed;
		}

		public void Disable()
		{
			normal.enabled = false;
			pressed.enabled = false;
		}
	}

    protected void OnPress(bool isDown)
    {
        // Tells WorldManager whether a drag is released: false while the button is held, true on
        // release.
        WorldManager.DragReleased = !isDown;
        if (isDown)
        {
            SetPressed();
        } 
        else
        {
            Toggle();
        }
    }

    public void SetOn(bool isPressed = false)
    {
        PairOff.Disable();
        PairOn.Enable(isPressed);
        _currentState = State.On;
    }

    public void SetOff(bool isPressed = false)
    {
        PairOn.Disable();
        PairOff.Enable(isPressed);
        _currentState = State.Off;
    }

    private void SetPressed()
    {
        switch (_currentState)
        {
            case State.On:
                PairOn.Enable(true);
                break;
            case State.Off:
                PairOff.Enable(true);
                break;
        }
    }

    public void Toggle()
    {
        switch (_currentState)
        {
            case State.On:
                SetOff();
                break;
            case State.Off:
                SetOn();
                break;
        }
    }
}
