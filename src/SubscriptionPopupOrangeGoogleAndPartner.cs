/*
 * Orange layout that shows a horizontal scroll row of carrier items built from a
 * ShowOrangeGoogleAndPartnerPopupAction, instead of a content image. SetupTexts fills the header
 * labels and skips unassigned ones, and SetupImages builds the row. Each item gets the action's
 * shared restore flag, number lengths, DDD list, country code and flow template, plus its own
 * carrier data. Presses are reported to the inherited OnItemPressed.
 */
using UnityEngine;

using Exceptions;
using DownloadCache;
using Syvelix.BravaVo;

public class SubscriptionPopupOrangeGoogleAndPartner : ASubscriptionCarrierPopup
{
	/**********************/
    /*      COMPONENTS    */
    /**********************/
	public OrangeTemplateComponents _layoutComponents;
	public Syvelix.BravaVo.SubscriptionItemController _subscriptionItemPrefab;
	
	public UIScrollView _scrollView;
	public UIPanel _scrollPanel;
	public BoxCollider _scrollPanelBackgroundCollider;
	
	public override void SetupTexts()
	{
		var showSubscriptionPopupAction = this._showSubscriptionPopupAction;
				
		if (this._layoutComponents.Title != null)
		{
			this._layoutComponents.Title.text = showSubscriptionPopupAction.Title;
		}
		
		if (this._layoutComponents.Subtitle != null)
		{
			this._layoutComponents.Subtitle.text = showSubscriptionPopupAction.Subtitle;
		}
		
		if (this._layoutComponents.RestoreText != null)
		{
			this._layoutComponents.RestoreText.text = showSubscriptionPopupAction.RestoreButtonText;
		}
	}
	
    public override void SetupImages()
    {
       // The image step is where the item row is built; no content sprite is placed.
       SetupItems();
    }
	
	protected void SetupItems()
	{
		// The action must be a ShowOrangeGoogleAndPartnerPopupAction. Otherwise the as cast gives
		// null and reading Items throws.
		var showSubscriptionPopupAction = this._showSubscriptionPopupAction as ShowOrangeGoogleAndPartnerPopupAction;

		// Fills the inherited _items array, one slot per action item.
		this._items = new SubscriptionItemController[showSubscriptionPopupAction.Items.Length];

		Vector2 viewSize = _scrollPanel.GetViewSize();
		float totalSize = -viewSize.x/2f;
		float itemOffset = 75f;
		
		for (int i = 0; i < _items.Length; i++)
		{
			SubscriptionItem itemData = showSubscriptionPopupAction.Items[i];
			
			GameObject obj = GameObject.Instantiate(this._subscriptionItemPrefab.gameObject) as GameObject;
			_items[i] = obj.GetComponent<SubscriptionItemController>();
			
			// Price and frequency are passed empty, so the item hides them. The item's back action
			// shows this popup again with the same action object.
			this._items[i].Init(showSubscriptionPopupAction.IsRestore, itemData.Name, itemData.CarrierId.ToString(), showSubscriptionPopupAction.DddLength, showSubscriptionPopupAction.PhoneNumberLength, itemData.Sku, showSubscriptionPopupAction.DddNineDigits, itemData.LinkText, itemData.LinkUrl, itemData.ImageUrl, base.OnItemPressed, itemData.FootNote, string.Empty, string.Empty, showSubscriptionPopupAction.CountryCode, showSubscriptionPopupAction.FlowTemplate, ()=>
			{ 
				SubscriptionManager.Instance.ShowSubscriptionPopup(showSubscriptionPopupAction);
			});
			
			this._items[i].transform.SetParentAndCopyTransform(this._scrollView.transform);
			// The layout works like the restore partner popup: the left edge is at minus half the
			// view width, then a 75 gap comes before each item. For example, item 1 of 200-wide
			// items in an 800 view centers at 50.
			float position = itemOffset + totalSize + this._items[i].GetSize().x / 2f + i*(itemOffset + this._items[i].GetSize().x);
			
			this._items[i].transform.localPosition = new Vector3(position, this._items[i].transform.localPosition.y, 0);
			
			// The background collider is widened only after the last item, using that item's
			// width, and only when the row is longer than the collider. Unlike the restore partner
			// popup, the scroll position is not reset here.
			if(i==_items.Length-1)
			{
				Vector3 size = _scrollPanelBackgroundCollider.size;
				
				float scrollArea = size.x;
				float finalScrollSize = itemOffset + totalSize + this._items[i].GetSize().x / 2f + (i+1)*(itemOffset + this._items[i].GetSize().x) + this._items[i].GetSize().x;
				
				if(finalScrollSize>scrollArea)
				{
					_scrollPanelBackgroundCollider.center = new Vector3((finalScrollSize - scrollArea)/2 + itemOffset, 0, 0);
					_scrollPanelBackgroundCollider.size = new Vector3(finalScrollSize, this._scrollPanelBackgroundCollider.size.y, this._scrollPanelBackgroundCollider.size.z);
				}
			}
		}		
	}	
}
