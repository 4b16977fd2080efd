/*
 * Keeps this object's local position at the same fraction of a UIScale widget's width and height
 * after that widget is resized.
 */
using System.Collections;
using UnityEngine;

public class UIPositionByParentSize : MonoBehaviour {
  [SerializeField]
  private UIScale _target;

  private IEnumerator Start() {
    // Waiting one frame lets the target's Start resize first; x 50 with width 100→200 gives x 100.
    yield return null;
    var factorWidth = this.transform.localPosition.x / this._target.InitialWidth;
    var factorHeight = this.transform.localPosition.y / this._target.InitialHeight;
    var pos = this.transform.localPosition;
    pos.x = this._target.CurrentWidth * factorWidth;
    pos.y = this._target.CurrentHeight * factorHeight;
    this.transform.localPosition = pos;
  }
}
