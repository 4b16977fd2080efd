/*
 * Shows restore options for partner carriers in a horizontal NGUI scroll view. SetupPopup must run
 * first: it sizes the item array from the inspector data, turns the comma-separated DDD string
 * into a list and hooks the close button. SetupItems then spawns and places one item per entry.
 * Pressing an item turns the values the item stored into a partner subscription controller, closes
 * the popup and runs that controller. Exit unhooks the close button that SetupPopup hooked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Syvelix.BravaVo;

public class RestoreSubscriptionPopupOrangePartners : AbstractPopup
{
	public OrangeTemplateComponents _layoutComponents;
	public SubscriptionItemController _subscriptionItemPrefab;
	
	public UIScrollView _scrollView;
	public UIPanel _scrollPanel;
	public BoxCollider _scrollPanelBackgroundCollider;

	public Clickable _closeButton;
	
	public int DDD_LENGTH;
	public int PHONE_NUMBER_LENGTH;
	public string DDD_NINE_DIGITS;
	public int COUNTRY_CODE;
	
	[SerializeField]
	public SubscriptionItem[] _itemsData;
	
	private List<string> _dddNineDigits;
	
	private SubscriptionItemController[] _items;
	
	private SubscriptionController _subscriptionController;
	
	/**
	 * Carregue aqui todos os dados necessarios para o funcionamento da popup em questão.
	 * Não existe ordem específica, apenas certifique-se que isso seja um coroutine.
	 */
	public override IEnumerator Init()
	{	
		yield return null;
	}
	
	/**
	 * Limpe aqui todas as referencias e recursos que foram carregados. 
	 */
	public override IEnumerator Exit()
	{
		_closeButton.RemoveMethodToCallOnClick(this.Close);
		yield return null;
	}

	public void SetupPopup()
	{
		this._items = new SubscriptionItemController[this._itemsData.Length];
		// Splitting on commas turns "a,b" into two entries, and an empty string into a list with
		// one empty entry.
		this._dddNineDigits = new List<string>(this.DDD_NINE_DIGITS.Split(','));
		
		_closeButton.AddMethodToCallOnClick(this.Close);
		SetupItems();
	}

	void SetupItems()
	{
		Vector2 viewSize = _scrollPanel.GetViewSize();
		// Items are placed from the view's left edge. For a view 800 wide this starts at -400.
		// With 200-wide items and the 75 gap, item 0 centers at 75-400+100=-225 and item 1 at
		// -225+275=50.
		float totalSize = -viewSize.x/2f;
		float itemOffset = 75f;
		
		for (int i = 0; i < _items.Length; i++)
		{
			SubscriptionItem itemData = this._itemsData[i];
			
			GameObject obj = GameObject.Instantiate(this._subscriptionItemPrefab.gameObject) as GameObject;
			_items[i] = obj.GetComponent<SubscriptionItemController>();
			
			// Each item is marked as a restore and gets empty price and frequency, so it hides
			// those labels. Its back action reopens the restore partner popup.
			this._items[i].Init(true, itemData.Name, itemData.CarrierId.ToString(), this.DDD_LENGTH, this.PHONE_NUMBER_LENGTH, itemData.Sku, this._dddNineDigits, itemData.LinkText, itemData.LinkUrl, itemData.ImageUrl, this.OnItemPressed, string.Empty, string.Empty, string.Empty, this.COUNTRY_CODE, SubscriptionAction.SubscriptionPopupFlowTemplate.Orange, ()=>{ WindowsManager.Instance.ShowRestoreSubscriptionPartnerPopup();});
			
			_items[i].transform.SetParentAndCopyTransform(_scrollView.transform);
			float position = itemOffset + totalSize + _items[i].GetSize().x / 2f + i*(itemOffset + _items[i].GetSize().x);
			
			_items[i].transform.localPosition = new Vector3(position, _items[i].transform.localPosition.y, 0);
			
			// After the last item, the background collider grows to cover the whole row, using the
			// last item's width. For three 200-wide items in that 800 view the row size is
			// 75-400+100+3*275+200=800. Against a 600-wide collider, this sets center x to
			// (800-600)/2+75=175 and width to 800. A collider that is already wide enough is left
			// as it is.
			if(i==_items.Length-1)
			{
				Vector3 size = _scrollPanelBackgroundCollider.size;
				
				float scrollArea = size.x;
				float finalScrollSize = itemOffset + totalSize + _items[i].GetSize().x / 2f + (i+1)*(itemOffset + _items[i].GetSize().x) + _items[i].GetSize().x;
				
				if(finalScrollSize>scrollArea)
				{
					_scrollPanelBackgroundCollider.center = new Vector3((finalScrollSize - scrollArea)/2 + itemOffset, 0, 0);
					_scrollPanelBackgroundCollider.size = new Vector3(finalScrollSize, _scrollPanelBackgroundCollider.size.y, _scrollPanelBackgroundCollider.size.z);
				}
			}
			
			// This sits inside the loop, so the scroll view is reset after every item is placed.
			_scrollView.ResetPosition();
		}		
	}

	public void OnItemPressed(SubscriptionItemController item)
	{
		// The controller is built only from the values the item recorded in its Init call.
		this._subscriptionController = SubscriptionFactory.CreatePartnerSubscriptionController(item.IsRestore, item.DddLength, item.PhoneLength, item.CarrierId, item.CarrierSku, item.DddNineDigits, item.LinkText, item.LinkUrl, item.FootNote, item.CountryCode, item.Template, item.Action);
		
		this.Close();
		
		this._subscriptionController.Execute();
	}
}
