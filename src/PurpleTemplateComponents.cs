/*
 * Holds the purple subscription layout's labels, its image anchor and a group object. Unity
 * serializes it inline inside the popup that owns it. Popups read the labels through the
 * properties and call SetupContentImage to place the content sprite from ContentTextureManager.
 */
using System;
using UnityEngine;

[Serializable]
public class PurpleTemplateComponents
{
	//Gameobjects com as labels
	public GameObject _group;
	
    public GameObject _imageAnchor;
	public UILabel _title;
    public UILabel _subtitle;
    public UILabel _text01;
    public UILabel _text02;
    public UILabel _text03;
    public UILabel _restoreText;

	#region Properties

	public UILabel Title
	{
		get 
		{
			return this._title;
		}
	}
	
	public UILabel Subtitle
	{
		get 
		{
			return this._subtitle;
		}
	}
	
	public UILabel Text01
	{
		get 
		{
			return this._text01;
		}
	}
	
	public UILabel Text02
	{
		get 
		{
			return this._text02;
		}
	}
	
	public UILabel Text03
	{
		get 
		{
			return this._text03;
		}
	}
	
	public UILabel RestoreText
	{
		get 
		{
			return this._restoreText;
		}
	}
	#endregion

    public void DisableAllComponents()
    {
        // This deactivates only the _group object. Anything under it in the hierarchy goes
        // inactive with it.
        this._group.SetActive(false);
    }
    
    #region texture
    public void SetupContentImage()
    {
        UISprite texture = ContentTextureManager.GetPurpleSubscriptionPopupContentTexture();
        
        if (texture != null)
        {
            // A null sprite from the manager leaves the anchor untouched. Otherwise the sprite is
            // reparented under the anchor and drawn at depth 3.
            texture.transform.SetParentAndCopyTransform(this._imageAnchor.transform);
            texture.depth = 3;
        }
    }

    #endregion
}
