/*
 * Shows one star in one of three looks, normal, next or complete, by toggling three child objects.
 * SetNext and SetCompleteWithPulse run SetStatus, which starts the pulse clip, fades _images down,
 * swaps the active child and fades back in. The other setters switch at once. Awake hides the
 * complete and next children and registers the pulse clip by its name, which PlayScalePulse and
 * StopScalePulse rely on.
 */
using System.Collections;
using UnityEngine;

public class ConnectDotsStarController : MonoBehaviour
{
	
	// Editor defined fields
	
	public GameObject _starComplete;
	public GameObject _starNext;
	public GameObject _starNormal;
	public AnimationClip _scalePulseAnimation;
	public UISprite[] _images;
	
	
	//Lifecycle Methods
	
	private void Awake()
	{
		this._starComplete.SetActive(false);
		this._starNext.SetActive(false);
		
		this.GetComponent<Animation>().AddClip(this._scalePulseAnimation, this._scalePulseAnimation.name);
	}
	
	
	// Public Methods
	
	public void SetCompleteWithPulse()
	{
		this.StartCoroutine(this.SetStatus(false));
	}
	
	public void SetCompleteWithoutPulse()
	{
		this._starComplete.SetActive(true);
		this._starNext.SetActive(false);
		this._starNormal.SetActive (false);
		
		this.StopScalePulse();
	}
	
	public void SetNormal()
	{
		this._starComplete.SetActive(false);
		this._starNext.SetActive(false);
		this._starNormal.SetActive(true);
	}
	
	public void SetNext()
	{
		this.StartCoroutine(this.SetStatus(true));
	}
	
	
	// Private Methods
	
	private void PlayScalePulse()
	{
		this.GetComponent<Animation>().Play(this._scalePulseAnimation.name);
	}
	
	private void StopScalePulse()
	{
		this.GetComponent<Animation>().Stop(this._scalePulseAnimation.name);
	}
	
	public void SetAlpha(float alpha)
	{
		foreach (UISprite image in _images) 
		{
			image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
		}
	}
	
	private IEnumerator SetStatus(bool next)
	{
		// Start the pulse
		this.PlayScalePulse();
		
		// Fade
		float alpha = 0.0f;
		
		// The alpha drops by about 0.1 per frame, ending near 0.2 visibility.
		while(alpha <= 0.8f)
		{
			this.SetAlpha(1.0f - alpha);
			alpha += 0.1f;
			
			yield return null;
		}
		
		// Change the sprite
		this._starComplete.SetActive(next == false);
		this._starNext.SetActive(next);
		this.SetAlpha(0.0f);
		
		// Ensure only one star active
		this._starNormal.SetActive(false);
		
		// Fade
		alpha = 0.0f;
		
		while(alpha <= 1.0f)
		{
			this.SetAlpha(0.0f + alpha);
			alpha += 0.1f;
			
			yield return null;
		}
		
		// Forces full opacity, because the 0.1 float steps can stop just short of 1.
		this.SetAlpha(1.0f);
	}
	
}
