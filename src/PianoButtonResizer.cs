/*
 * Sets a key sprite's width to 98% of a seventh of the panel width, one slot per pitch, then two
 * frames later stops the sprite from resizing its box collider and moves the collider centre to z
 * = −10.
 */
using UnityEngine;
using System.Collections;

public class PianoButtonResizer : MonoBehaviour {
	public UIPanel _panel;

    void Start()
    {
        UISprite sprite = GetComponent<UISprite>();
        // For example, a 700-wide panel gives 700 / 7 × 0.98 = 98.
        sprite.width = (int)((float)((float)_panel.width / (float)7) * 0.98f);
        
        StartCoroutine(SetColliderOffset());
    }

    IEnumerator SetColliderOffset()
    {
        yield return null;
        yield return null;
        gameObject.GetComponent<UISprite>().autoResizeBoxCollider = false;
        BoxCollider col = gameObject.GetComponent<BoxCollider>();
        col.center = new Vector3(col.center.x, col.center.y, -10.0f);

    }

    // Update is called once per frame
	void Update () {
	
	}
}
