/*
 * Serializable holder for the white subscription layout's title, message and restore labels, plus
 * the anchor where the content sprite is placed.
 */
using System;
using UnityEngine;

[Serializable]
public class WhiteTemplateComponents
{
    public UILabel _title;
    public UILabel _text01;
    public UILabel _restoreText;
    
    public GameObject _imageAnchor;
    public UISprite _image02;
    
	#region Properties

	public UILabel Title
	{
		get 
		{
			return this._title;
		}
	}

	public UILabel Text01
	{
		get 
		{
			return this._text01;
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
	
    #region texture
    public void SetupContentImage()
    {
        UISprite texture = ContentTextureManager.GetWhiteSubscriptionPopupContentTexture();
        
        if (texture != null)
        {
            // Runs only for a non-null sprite, which is parented under the anchor and drawn at
            // depth 3.
            texture.transform.SetParentAndCopyTransform(this._imageAnchor.transform);
            texture.depth = 3;
        }
    }

    #endregion
}
