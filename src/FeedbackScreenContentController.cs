/*
 * Exposes a single call that resets the feedback list's scroll view to its starting position.
 */
using UnityEngine;

public class FeedbackScreenContentController : MonoBehaviour
{
    public UIScrollView _listDraggablePanel;
    
    public void ResetListDraggablePanelPosition()
    {
        this._listDraggablePanel.ResetPosition();
    }
}
