/*
 * Loads and releases the two textures of one coloring page, looking them up by the names in the
 * assigned DrawItem, so MyItem must be set before LoadTextures.
 */
using UnityEngine;

public class DrawPageLoader : MonoBehaviour {

	public UIChangableColorTexture _colorTexture;
	public UITexture _outlineTexture;
	private DrawItem _myItem;
	
	public UIChangableColorTexture ColorTexture
	{
		get {
			return _colorTexture;
		}
	}
	
	public UITexture OutlineTexture
	{
		get {
			return _outlineTexture;
		}
	}
	
	public DrawItem MyItem
	{
		get {
			return _myItem;
		}
		set {
			_myItem = value;
		}
	}
	
	public void LoadTextures()
	{
		var tex2D = BundlesManager.Instance.ColoringBookResource.Bundle.LoadAsset( _myItem.ColorImage ) as Texture2D;
		
		// A name missing from the bundle leaves the current texture as it is; depth 6 for color
		// and 7 for outline keeps the outline drawn above the colors.
		if( tex2D != null ) 
		{
			_colorTexture.mainTexture = tex2D;
			_colorTexture.depth = 6;
		}
		
		tex2D = BundlesManager.Instance.ColoringBookResource.Bundle.LoadAsset( _myItem.OutlineImage ) as Texture2D;
		
		if( tex2D != null ) 
		{
			_outlineTexture.mainTexture = tex2D;
			_outlineTexture.depth = 7;
		}
	}

	public void UnloadTextures()
	{
		if( _colorTexture != null ) {
			Resources.UnloadAsset( _colorTexture.mainTexture );
		}
		
		if( _outlineTexture != null ) {
			Resources.UnloadAsset( _outlineTexture.mainTexture );
		}
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
