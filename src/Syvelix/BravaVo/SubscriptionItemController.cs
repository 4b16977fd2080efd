/*
 * A clickable carrier entry in a subscription or restore list. Init records every value a popup
 * later needs to build a subscription controller, sets the text and optional price labels, and
 * starts loading the carrier thumbnail. A click passes the item itself back to the popup's
 * handler, which reads those values through the properties. GetSize reports the BoxCollider size
 * that the popups use for layout.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Syvelix.BravaVo
{
	[RequireComponent(typeof(Collider))]
	public class SubscriptionItemController : MonoBehaviour
	{
		private const string ThumbsFolder = "/Carriers/";

		[SerializeField] private UIDragScrollView _dragScrolView;
		[SerializeField] private UILabel _label;
		
		private Action<SubscriptionItemController> _clickAction;
		
		[SerializeField] private UIBasicSprite _normal;
		[SerializeField] private UIBasicSprite _pressed;

		[SerializeField] private UILabel _price;
		[SerializeField] private UILabel _frequency;
		
		private string _imageUrl;

		private void OnClick()
		{
			// Clicks do nothing until Init has supplied a handler.
			if (_clickAction != null)
			{
				_clickAction(this);
			}
		}

		public bool IsRestore {get; private set;}
		public int DddLength {get; private set;}
		public int PhoneLength {get; private set;}
		public string CarrierId {get; private set;}
		public string CarrierSku {get; private set;}
		public List<string> DddNineDigits {get; private set;}
		public string LinkText {get; private set;}
		public string LinkUrl {get; private set;}
		public string FootNote {get; private set;}
		public int CountryCode {get; private set;}
		public SubscriptionAction.SubscriptionPopupFlowTemplate Template {get; private set;}
		public Action Action {get; private set;}
				
		public void Init(bool isRestore, string text, string carrierId, int dddLength, int phoneLength, string carrierSku, List<string> dddNineDigits, string linkText, string linkUrl, string imageUrl, Action<SubscriptionItemController> clickAction, string footNote, string price, string frequency, int countryCode, SubscriptionAction.SubscriptionPopupFlowTemplate template, Action showCarrierHubAction)
		{		
			// Makes sure the thumbnail cache folder exists before GetThumb writes to it.
			// Directory.CreateDirectory does nothing when the folder already exists.
			Directory.CreateDirectory(StoragePlugin.InternalDataPath + "/" + SubscriptionItemController.ThumbsFolder);
			
			this._clickAction = clickAction;
			this._imageUrl = imageUrl;
			this._label.text = text;
			this.IsRestore = isRestore;
			this.DddLength = dddLength;
			this.PhoneLength = phoneLength;
			this.CarrierId = carrierId;
			this.CarrierSku = carrierSku;
			this.DddNineDigits = dddNineDigits;
			this.LinkText = linkText;
			this.LinkUrl = linkUrl;
			this.FootNote = footNote;
			this.CountryCode = countryCode;
			this.Template = template;
			this.Action = showCarrierHubAction;
			
			// Price and frequency are used only when both labels are assigned. If either string is
			// empty, both labels are hidden, as happens with the empty strings the shown popups
			// pass.
			if(this._price != null && this._frequency != null)
			{
				if (String.IsNullOrEmpty(price) || String.IsNullOrEmpty(frequency))
				{
					this._price.gameObject.SetActive(false);
					this._frequency.gameObject.SetActive(false);
				}
			
				else
				{
					this._price.text = price;
					this._frequency.text = frequency;
				}
			}
			
			StartCoroutine(GetThumb());
		}
		
		public Vector2 GetSize()
		{
			// The item needs a BoxCollider, and its size, not the sprite's, is the item's layout
			// size.
			BoxCollider collider = GetComponent<BoxCollider>();
			return collider.size;
		}
		
		private IEnumerator GetThumb()
		{
			var uri = new Uri(_imageUrl);
			// The cache file is named after the last segment of the image URL's path. _imageUrl
			// must be absolute, because the Uri constructor rejects relative strings.
			var filePath = StoragePlugin.InternalDataPath + SubscriptionItemController.ThumbsFolder + Path.GetFileName(uri.LocalPath);
			
			var image = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			// The text label stays hidden during the download. It reappears only through the
			// second callback, which also destroys the unused texture; the first callback shows
			// the image instead.
			_label.gameObject.SetActive(false);
			
			yield return StartCoroutine(DownloadManager.Instance.DownloadImage(filePath, _imageUrl, image, 
					                   	() => {
													_normal.mainTexture = image;
												  	SetupFeedbackImages();
											  }, 
											  () => {
												   	GameObject.Destroy(image);
													_label.gameObject.SetActive(true);
											  }, 
											  false));
		}		
		
		private void SetupFeedbackImages()
		{
			_pressed.mainTexture = _normal.mainTexture;
			
			var collider = GetComponent<BoxCollider>();
			var size = collider.size;
			// Normal takes the collider size and pressed takes 1.2 times it, truncated to ints. A
			// 200x100 collider gives 200x100 for normal and 240x120 for pressed.
			_normal.SetDimensions((int)size.x, (int)size.y);
			size = size * 1.2f;
			_pressed.SetDimensions((int)size.x, (int)size.y);
		}		
	}
}
