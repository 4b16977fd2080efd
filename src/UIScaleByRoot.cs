/*
 * Scales this object uniformly by screen aspect over the root's design aspect; a 2:1 screen with a
 * 16:9 design gives 1.125.
 */
using UnityEngine;

public class UIScaleByRoot : MonoBehaviour {
  [SerializeField]
  private UIRoot uiRoot;

  private void Start() {
    float aspectRatio = (float) uiRoot.manualWidth / (float) uiRoot.manualHeight;
    float currentAspectRatio = (float) Screen.width / (float)Screen.height;
    transform.localScale = Vector3.one * currentAspectRatio / aspectRatio;
  }
}
