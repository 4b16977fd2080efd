/*
 * Lets the player colour one drawing by clicking on it. Each pixel's alpha in the drawing's main
 * texture is an index into the component's 256-wide ColorRamp. OnClick reads the clicked pixel and
 * has TextureRampGenerator write the palette's current colour at that index. SetRandomColors
 * instead animates the whole ramp toward a random palette. SetPalletManager and ImagePanel must be
 * set before either call, and both raise OnColored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DrawingColorManager : MonoBehaviour
{
	public string _paintSound;
	private UIPanel _imagePanel;
	public UITexture _outLine;
	
	public System.Action<DrawingColorManager> OnColored;
	
	PalletManager _palletManager;
	
	UIChangableColorTexture _texture;
	
	Texture2D _finalRandomColor;
	

	public UIPanel ImagePanel
	{
	    get { return _imagePanel; }
	    set { _imagePanel = value; }
	}

	public UITexture OutLine
	{
	    get { return _outLine; }
	}

	public UIChangableColorTexture DrawingTexture
	{
	    get { return _texture; }
	}

	public void SetPalletManager(PalletManager palletManager)
	{
		_palletManager = palletManager;
	}

	// Use this for initialization
	void Start ()
	{
		// _texture is fetched only here, so OnClick or SetRandomColors before Start would find it
		// null.
		_texture = GetComponent<UIChangableColorTexture>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	void OnClick()
	{
		Texture2D tex = _texture.mainTexture as Texture2D;

		// Maps the hit to 0..1 across the collider by offsetting from the object's position by
		// half the bounds; a hit 10 units left of centre on a 100-wide collider gives 40 / 100 =
		// 0.4.
		Vector3 p = UICamera.lastHit.point - gameObject.transform.position;
		Vector3 o = p + gameObject.GetComponent<Collider>().bounds.size / 2.0f;
		Vector3 s = gameObject.GetComponent<Collider>().bounds.size;
		Vector2 progress = new Vector2(o.x / s.x, o.y / s.y);
		
		int x = (int)(tex.width * progress.x);
		int y = (int)(tex.height * progress.y);

		// Only this pixel's alpha is used downstream, to choose which ramp slots to overwrite.
		Color colorClicked = 	tex.GetPixel(x,y);
		
		TextureRampGenerator.CreateTextureRamp(colorClicked,_palletManager.CurrentColor,_texture);
		
		AudioManager.Instance.PlayWithDynamicAudioSource(_paintSound);

		_imagePanel.Refresh();
		
		if(OnColored != null)OnColored(this);
	}

	public void SetRandomColors()
	{
		// Snaps the ramp to the previous random target first, so a transition cut short below does
		// not become the next starting point.
		if(_finalRandomColor!=null)
		{
			_texture.ColorRamp = _finalRandomColor;
		}
		// Stops any running transition so two never write the ramp at once.
		StopAllCoroutines();
		_finalRandomColor = TextureRampGenerator.GenerateRandomPallet();

		StartCoroutine(AnimateRandomColorTransition(_finalRandomColor,_texture));
		// OnColored fires at once, before the one-second transition ends.
		if(OnColored != null)OnColored(this);
	}

	/// <summary>
	/// Blends each ramp slot linearly from a snapshot to finalColors over one second of frame time,
	/// writing alpha 1. The blend factor stays below 1 on the last frame, so the exact target is
	/// only set by the next SetRandomColors. ColorRamp must already exist.
	/// </summary>
	IEnumerator AnimateRandomColorTransition(Texture2D finalColors, UIChangableColorTexture texture)
	{
		Texture2D originalColors = new Texture2D(256,1,TextureFormat.RGBA32, false);
		originalColors.filterMode = FilterMode.Point;
		
		Texture2D transitionedColors = new Texture2D(256,1,TextureFormat.RGBA32, false);
		transitionedColors.filterMode = FilterMode.Point;
		
		// The snapshot is needed because ColorRamp becomes transitionedColors after the first
		// frame, and blending from it would compound.
		originalColors.SetPixels(texture.ColorRamp.GetPixels());
		float time = 0;
		float animationTime = 1;
		
		while(time < animationTime)
		{
			List<Color> newColors = new List<Color>();
			for(int i = 0; i<texture.ColorRamp.width; i++)
			{
				Color pixel1 = originalColors.GetPixel(i,0);
				Color pixel2 = finalColors.GetPixel(i,0);
				newColors.Add(new Color(Mathf.Lerp(pixel1.r,pixel2.r,time/animationTime),Mathf.Lerp(pixel1.g,pixel2.g,time/animationTime),Mathf.Lerp(pixel1.b,pixel2.b,time/animationTime)));
			}
			
			transitionedColors.SetPixels(newColors.ToArray());
			transitionedColors.Apply();
			texture.ColorRamp = transitionedColors;
			
			time += Time.deltaTime;
			
			_imagePanel.Refresh();
			
			yield return null;
		}
		yield return null;
	}
}
