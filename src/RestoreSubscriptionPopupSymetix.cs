using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Restore pop-up for a single Symetix item, with no scroll list.
/// </summary>
public class RestoreSubscriptionPopupSymetix : AbstractPopup 
{
	[SerializeField] private UILabel _title;
	[SerializeField] private Clickable _closeButton;
	[SerializeField] private Syvelix.BravaVo.RestoreItemSymetixController _item;
	
	[SerializeField] private Syvelix.BravaVo.SubscriptionController _subscriptionController;	
	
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
		// Removes the Close handler added in SetupPopup.
		_closeButton.RemoveMethodToCallOnClick(this.Close);
		yield return null;
	}

	public void SetupPopup()
	{		
		_closeButton.AddMethodToCallOnClick(this.Close);
		SetupItems();
	}	

	void SetupItems()
	{
		_title.text = LocationProvider.Instance.GetString("RestorePopupTitle");
		
		// The last argument re-opens the partner restore pop-up when the carrier flow asks for the
		// hub.
		_item.Init(this.OnItemPressed, Syvelix.BravaVo.SubscriptionAction.SubscriptionPopupFlowTemplate.Orange, ()=>{ WindowsManager.Instance.ShowRestoreSubscriptionPartnerPopup();});
	}
	
	public void OnItemPressed(Syvelix.BravaVo.RestoreItemSymetixController item)
	{
		// This item has no DDD list, link or footnote, so empty values are passed in their place.
		this._subscriptionController = Syvelix.BravaVo.SubscriptionFactory.CreatePartnerSubscriptionController(item.IsRestore, item.DddLength, item.PhoneLength, item.CarrierId, item.CarrierSku, new List<string>(), string.Empty, string.Empty, string.Empty, item.CountryCode, item.Template, item.Action);
		
		// Closed first so the started flow shows on top.
		this.Close();
		
		this._subscriptionController.Execute();
	}
}
