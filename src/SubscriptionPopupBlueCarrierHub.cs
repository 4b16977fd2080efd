/*
 * Carrier hub popup whose texts come from the stored show-popup action. SetupImages fills the
 * inherited item slots from the action's items and routes each press to the base OnItemPressed.
 * Slots without an item are deactivated, and the last item of an odd count is moved horizontally.
 */
using Syvelix.BravaVo;
using Syvelix.BravaVo.ParentsGate;

using UnityEngine;

public class SubscriptionPopupBlueCarrierHub : ASubscriptionCarrierPopup
{
    public OrangeTemplateComponents _layoutComponents;

    public GameObject _arrowRight;

    public GameObject _arrowLeft;

    public override void SetupTexts()
    {
        Syvelix.BravaVo.ShowSubscriptionPopupAction action = this._showSubscriptionPopupAction;
        // Each layout label is optional, and a null one is skipped.
        if (_layoutComponents.Title != null)
        {
            _layoutComponents.Title.text = action.Title;
        }

        if (_layoutComponents.Subtitle != null)
        {
            _layoutComponents.Subtitle.text = action.Subtitle;
        }

        if (_layoutComponents.RestoreText != null)
        {
            _layoutComponents.RestoreText.text = action.RestoreButtonText;
        }
    }

    public override void SetupImages()
    {
        SetupItems();
    }

    public void SetupItems()
    {
        // The stored action must be a ShowCarrierHubAction; otherwise the cast yields null and
        // reading Items throws.
        Syvelix.BravaVo.ShowCarrierHubAction action = this._showSubscriptionPopupAction as Syvelix.BravaVo.ShowCarrierHubAction;

        int i = 0;
        for (; i < this._items.Length && i < action.Items.Length; i++)
        {
            // The last item of an odd count gets an x equal to the sum of the first two slots' x.
            // With slots at -200 and 200 that sum is 0, the middle. This step needs at least two
            // slots.
            if (action.Items.Length % 2 == 1 && i == action.Items.Length - 1)
            {
                Vector3 position = this._items[i].transform.position;
                position.x = this._items[0].transform.position.x + this._items[1].transform.position.x;
                this._items[i].transform.position = position;
            }

            SubscriptionItem item = action.Items[i];

            this._items[i].Init(false, 
                item.Name, 
                item.CarrierId.ToString(), 
                action.DddLength, 
                action.PhoneNumberLength, 
                item.Sku,
                action.DddNineDigits,
                item.LinkText, 
                item.LinkUrl,
                item.ImageUrl,
                base.OnItemPressed,
                item.FootNote,
                item.Price,
                item.Frequency,
                action.CountryCode,
                action.FlowTemplate,
                delegate 
                {
                    // This callback shows the same hub action again through SubscriptionManager.
                    SubscriptionManager.Instance.ShowSubscriptionPopup(action);
                });
        }
        if (i < this._items.Length)
        {
            for (; i < this._items.Length; i++)
            {
                this._items[i].gameObject.SetActive(false);
            }
        }
    }
}
