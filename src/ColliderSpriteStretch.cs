/*
 * Keeps the BoxCollider on this object the same size as the UISprite and shifts its center by half
 * the sprite's size, so that it covers the sprite whatever pivot the sprite uses. It runs in Start
 * and again on each onChange of the sprite.
 */
using UnityEngine;

public class ColliderSpriteStretch : MonoBehaviour 
{
    void Start()
    {
        UISprite sprite = GetComponent<UISprite>();
        // Subscribing keeps later size or pivot changes in step; both components must be on this
        // object.
        sprite.onChange += StretchCollider;
        StretchCollider();
    }

	public void StretchCollider()
	{
    	UISprite	sprite = GetComponent<UISprite>();
        BoxCollider boxCollider = GetComponent<BoxCollider>();
        
        // The offset points from the pivot toward the middle of the sprite: a Left pivot on a
        // sprite 100 wide centers the collider at x = 50, and TopRight on 100 by 40 gives (-50,
        // -20).
        switch (sprite.pivot) 
        {
            case UIWidget.Pivot.Left:
                boxCollider.center = new Vector3(sprite.width/2,0,0);
                break;
            case UIWidget.Pivot.Right:
                boxCollider.center = new Vector3(-sprite.width/2,0,0);
                break;
            case UIWidget.Pivot.Center:
                boxCollider.center = new Vector3(0,0,0);
                break;
            case UIWidget.Pivot.Bottom:
                boxCollider.center = new Vector3(0,sprite.height/2,0);
                break;
            case UIWidget.Pivot.Top:
                boxCollider.center = new Vector3(0,-sprite.height/2,0);
                break;
            case UIWidget.Pivot.BottomLeft:
                boxCollider.center = new Vector3(sprite.width/2,sprite.height/2,0);
                break;
            case UIWidget.Pivot.BottomRight:
                boxCollider.center = new Vector3(-sprite.width/2,sprite.height/2,0);
                break;
            case UIWidget.Pivot.TopLeft:
                boxCollider.center = new Vector3(sprite.width/2,-sprite.height/2,0);
                break;               
            case UIWidget.Pivot.TopRight:
                boxCollider.center = new Vector3(-sprite.width/2,-sprite.height/2,0);
                break;
        }
        // Depth is zero, so the collider is a flat rectangle.
        boxCollider.size = new Vector3(sprite.width, sprite.height, 0);    
    }
        
    void Update ()
    {
    }
}
