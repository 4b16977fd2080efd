/*
 * Groups the orange subscription layout's title, subtitle and restore labels with the anchor for
 * its content image. It is serializable, so Unity stores it inline in the popup that holds it.
 */
using System;
using UnityEngine;

[Serializable]
public class OrangeTemplateComponents
{
    public GameObject _imageAnchor;
	public UILabel _title;
    public UILabel _subtitle;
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
        UISprite texture = ContentTextureManager.GetOrangeSubscriptionPopupContentTexture();
        
        if (texture != null)
        {
            // This runs only for a non-null sprite, which becomes a child of the anchor drawn at
            // NGUI depth 3.
            texture.transform.SetParentAndCopyTransform(this._imageAnchor.transform);
            texture.depth = 3;
        }
    }

    #endregion
}
