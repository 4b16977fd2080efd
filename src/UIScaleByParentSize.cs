/*
 * After waiting one frame for the widget to be resized, sets this object's local scale to a
 * UIScale widget's current size over its initial size.
 */
using System.Collections;
using UnityEngine;

public class UIScaleByParentSize : MonoBehaviour {
  [SerializeField]
  private UIScale _target;
  [SerializeField]
  private bool _keepAspectByHeigh;

  private IEnumerator Start() {
    yield return null;
    var factorWidth = (float)this._target.CurrentWidth / this._target.InitialWidth;
    var factorHeight = (float)this._target.CurrentHeight / this._target.InitialHeight;
    var scale = this.transform.localScale;
    scale.x = factorWidth;
    // When set, y reuses the width ratio, which keeps the original aspect.
    scale.y = this._keepAspectByHeigh ? factorWidth : factorHeight; // aspect keeping based
    scale.z = 1;
    this.transform.localScale = scale;
  }
}
