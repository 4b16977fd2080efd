/*
 * Restore button for one fixed carrier. Init stores a click callback, the flow template and a hub
 * action, and sets the carrier id, SKU and country code to built-in values. A click passes the
 * controller itself to the callback, and the getters expose those values to it.
 */
using System;
using System.IO;
using Syvelix.BravaVo;
using Syvelix.BravaVo.ParentsGate;
using static Syvelix.BravaVo.SubscriptionAction;
using UnityEngine;

namespace Syvelix.BravaVo
{
	[RequireComponent(typeof(Collider))]
	public class RestoreItemSymetixController : MonoBehaviour
	{
		private const string ThumbsFolder = "/Carriers/";

		public UILabel _label;

		private Action<RestoreItemSymetixController> _clickAction;

		public UIBasicSprite _normal;

		public UIBasicSprite _pressed;

		private string _imageUrl;

		[SerializeField]
		private bool _isRestore;

		[SerializeField]
		private int _dddLength;

		[SerializeField]
		private int _phoneLength;

		private string _carrierId;

		private string _carrierSku;

		private int _countryCode;

		[SerializeField]
		private string _title;

		public bool IsRestore
		{
			get
			{
				return _isRestore;
			}
		}

		public int DddLength
		{
			get
			{
				return _dddLength;
			}
		}

		public int PhoneLength
		{
			get
			{
				return _phoneLength;
			}
		}

		public string CarrierId
		{
			get
			{
				return _carrierId;
			}
		}

		public string CarrierSku
		{
			get
			{
				return _carrierSku;
			}
		}

		public int CountryCode
		{
			get
			{
				return _countryCode;
			}
		}

		public SubscriptionPopupFlowTemplate Template { get; private set; }

		public System.Action Action { get; private set; }

		private void OnClick()
		{
			// Does nothing until Init has supplied a callback.
			if (_clickAction != null)
			{
				_clickAction(this);
			}
		}

		public void Init(Action<RestoreItemSymetixController> clickAction, SubscriptionPopupFlowTemplate template, System.Action showCarrierHubAction)
		{
			// CreateDirectory does not fail when the folder already exists, so Init can run more
			// than once.
			Directory.CreateDirectory(StoragePlugin.InternalDataPath + "//Carriers/");
			_clickAction = clickAction;
			// The label uses the serialized _title, not a localized string.
			_label.text = _title;

			// These values are fixed here, while IsRestore, DddLength and PhoneLength come from
			// serialized fields.
			_carrierSku = "com.syvelix.bravavo.sbs.symetix.1";
			_carrierId = "9";
			_countryCode = 52;

			Template = template;
			Action = showCarrierHubAction;
		}
	}
}
