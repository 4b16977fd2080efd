/*
 * Scales a widget's width by design aspect over screen aspect; a 16:9 design on a 2:1 screen turns
 * width 400 into 355.
 */
using UnityEngine;

public class UIScaleWidthByRoot : MonoBehaviour {
  [SerializeField]
  private UIRoot uiRoot;
  [SerializeField]
  private UIWidget widget;

  private void Start() {
    float aspectRatio = (float) uiRoot.manualWidth / (float) uiRoot.manualHeight;
    float currentAspectRatio = (float) Screen.width / (float)Screen.height;
    widget.width = (int)(widget.width * (aspectRatio / currentAspectRatio));
  }
}
