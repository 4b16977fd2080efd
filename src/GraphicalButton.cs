/*
 * Cycles through any number of normal/pressed sprite pairs. Start shows only the first pair's
 * normal sprite. Pressing shows the current pair's pressed sprite, and releasing advances to the
 * next pair, wrapping to the first after the last.
 */
using UnityEngine;

[System.Serializable]
public class GraphicalButton : FeatureBase
{
	[System.Serializable]
	public class SpritePair
	{
		public UIBasicSprite normal;
		public UIBasicSprite pressed;
	}

    public SpritePair[] sprites;
    private int _state = 0;

    public UIPanel _uiPanel;

	// Use this for initialization
	void Start()
	{
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].normal.enabled = false;
            sprites[i].pressed.enabled = false;
        }

        sprites[_state].normal.enabled = true;
	}

    protected void OnPress(bool isDown)
    {
        WorldManager.DragReleased = !isDown;
        if (isDown)
        {
            sprites[_state].normal.enabled = false;
            sprites[_state].pressed.enabled = true;
        }
        else
        {
            sprites[_state].pressed.enabled = false;
            // Advances and wraps with modulo: with three pairs, state 2 becomes 0.
            _state = ++_state % sprites.Length;
            sprites[_state].normal.enabled = true;
        }

        //forçando refresh apenas do painel superior
        if(_uiPanel != null)
            _uiPanel.Refresh();
    }
}
