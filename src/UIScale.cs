/*
 * Records a widget's starting width and height, then sets its width to span two anchor transforms,
 * so other scripts can compute resize ratios from both sizes.
 */
using UnityEngine;

public class UIScale : MonoBehaviour {
  [SerializeField]
  private UIWidget _widget;
  [SerializeField]
  private Transform _leftAnchor;
  [SerializeField]
  private Transform _rightAnchor;

  public Transform LeftAnchor { get { return this._leftAnchor; } }

  public Transform RightAnchor { get { return this._rightAnchor; } }

  public float Factor { get; private set; }

  public int InitialWidth { get; private set; }

  public int CurrentWidth { get { return this._widget.width; } }

  public int InitialHeight { get; private set; }

  public int CurrentHeight { get { return this._widget.height; } }

  void Start() {
    this.InitialWidth = this._widget.width;
    this.InitialHeight = this._widget.height;
    // The absolute x positions are summed, so anchors at -300 and 250 give width 550; CeilToInt
    // rounds a fractional span up.
    this._widget.width = Mathf.CeilToInt(Mathf.Abs(this._leftAnchor.localPosition.x) + Mathf.Abs(this._rightAnchor.localPosition.x));
  }
}
