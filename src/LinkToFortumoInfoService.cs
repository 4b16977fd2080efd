/*
 * Clickable link that asks WindowsManager to show the information-service popup.
 */
using UnityEngine;
using Orange;

public class LinkToFortumoInfoService : MonoBehaviour
{
    private void OnClick()
    {
        WindowsManager.Instance.ShowFortumoFRInfoServicePopup();
    }
}
