/*
 * Resizes this widget in proportion to how much a target widget's size changed between Awake and
 * Start.
 */
using UnityEngine;

public class UIScaleByTargetSize : MonoBehaviour {
  [SerializeField]
  private UIWidget _target;

  private UIWidget _selfWidget;
  private Vector2 _targetOriginalSize;
  private Vector2 _targetFinalSize;
  private Vector2 _selfSize;

  private void Awake() {
    // Sizes are captured in Awake so they can be compared with the target's size once Start runs.
    this._targetOriginalSize = this._target.localSize;
    this._selfWidget = gameObject.GetComponent<UIWidget>();
    this._selfSize = this._selfWidget.localSize;
  }

  private void Start () {
    this._targetFinalSize = this._target.localSize;
    // The int cast truncates: with target width 100→150 and self width 41, the result is 61.5,
    // stored as 61.
    this._selfWidget.width = (int) (this._targetFinalSize.x / this._targetOriginalSize.x * this._selfSize.x);
    this._selfWidget.height = (int) (this._targetFinalSize.y / this._targetOriginalSize.y * this._selfSize.y);
  }	
}
