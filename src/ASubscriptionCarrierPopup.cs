/*
 * Turns a pressed carrier item into a partner subscription flow by passing each of the item's
 * fields to SubscriptionFactory.
 */
using System;
using Syvelix.BravaVo;
using UnityEngine;

public class ASubscriptionCarrierPopup : SubscriptionPopup
{
    public SubscriptionItemController[] _items;

    protected virtual void OnItemPressed(SubscriptionItemController item)
    {
        SubscriptionController subscriptionController = SubscriptionFactory.CreatePartnerSubscriptionController(
            item.IsRestore,
            item.DddLength,
            item.PhoneLength,
            item.CarrierId,
            item.CarrierSku,
            item.DddNineDigits,
            item.LinkText,
            item.LinkUrl,
            item.FootNote,
            item.CountryCode,
            item.Template,
            item.Action
        );
        // Closing before Execute means anything the controller opens appears after this popup is
        // gone.
        Close();
        subscriptionController.Execute();
    }
}
