/*
 * Clickable link that asks WindowsManager to show the cancel-information popup.
 */
using UnityEngine;

public class LinkToFortumoCancelInfo : MonoBehaviour
{
    public void OnClick()
    {
        WindowsManager.Instance.ShowFortumoFrCancelInfoPopup();
    }
}
