/*
 * Drags the _offset transform horizontally with the first touch, then lets it glide with a
 * decaying fling velocity. EnableDrag puts the offset at world x 0, computes the scroll limits and
 * arms the component. Update then handles touch and clamps the offset each frame, unless drag has
 * been disabled or AWagonManager.BlockDrag is set. Screen x is turned into world space by _camera
 * and into the root's local units by _scale.
 */
using UnityEngine;

public class WagonDragBehaviour : MonoBehaviour
{
    public Transform _offset;
    public Transform _root;
    public Transform _lastTile;
    public Camera _camera;
    private float _rightLimit;
    private float _leftLimit;
    private bool _ready;
    private bool _touchStarted;
    private DragState _currentState;
    private Vector3 _initialPoint;
    private Vector3 _currentPoint;
    private Vector3 _currentPosition;
    /// <summary>
    /// Inverse of _root's local scale, set in Awake. Multiplying world-space deltas by it gives
    /// distances in the offset's local units.
    /// </summary>
    private Vector3 _scale;
    private float _elapsedTime;
    private float _decayElapsedTime;
    private Vector3 _velocity;
    public float _velocityDecay = 1f;

    /// <summary>
    /// Runs only until _decayElapsedTime reaches _velocityDecay. Each frame it moves the offset by
    /// velocity × frame time and pulls the x velocity toward zero by the fraction _elapsedTime /
    /// _velocityDecay.
    /// </summary>
    private void ApplyVelocity()
    {
        if (this._decayElapsedTime < this._velocityDecay)
        {
            Vector3 step = Vector3.zero;
            this._decayElapsedTime += Time.deltaTime;
            step = this._velocity * Time.deltaTime;
            this._velocity.x = Mathf.Lerp(this._velocity.x, 0f, this._elapsedTime / this._velocityDecay);
            this._offset.localPosition += step;
        }
    }

    private void Awake()
    {
        this._scale.x = 1f / this._root.transform.localScale.x;
        this._scale.y = 1f / this._root.transform.localScale.y;
        this._scale.z = 1f / this._root.transform.localScale.z;
        this._elapsedTime = 0f;
        // Starting the decay timer at its end keeps ApplyVelocity idle until a fling resets the
        // timer.
        this._decayElapsedTime = this._velocityDecay;
    }

    /// <summary>
    /// _leftLimit (0) is the largest x allowed and _rightLimit, which is negative, is the smallest.
    /// </summary>
    private void CheckBounds()
    {
        Vector3 localPosition = this._offset.localPosition;
        if (localPosition.x > this._leftLimit)
        {
            localPosition.x = this._leftLimit;
            this._offset.localPosition = localPosition;
        }
        else if (localPosition.x < this._rightLimit)
        {
            localPosition.x = this._rightLimit;
            this._offset.localPosition = localPosition;
        }
    }

    public void DisableDrag()
    {
        this._initialPoint = Vector3.zero;
        this._currentPoint = Vector3.zero;
        this._currentPosition = Vector3.zero;
        this._initialPoint = Vector3.zero;
        this._currentState = DragState.None;
        this._ready = false;
    }

    public void EnableDrag()
    {
        this._offset.transform.position = new Vector3(0f, this._offset.transform.position.y, this._offset.transform.position.z);
        this._decayElapsedTime = 0f;
        this._leftLimit = 0f;
        // The offset may travel left until it reaches the last tile's far edge (x plus scale.x)
        // minus 2 × aspect × _scale.x. Example: tile at 10, scale 1, aspect 1.5 and _scale.x 1
        // give -(11 − 3) = -8.
        this._rightLimit = -((this._lastTile.transform.localPosition.x + this._lastTile.transform.localScale.x) - ((2f * this._camera.aspect) * this._scale.x));
        this._ready = true;
        this._touchStarted = false;
    }

    private void Update()
    {
        if (this._ready && !AWagonManager.BlockDrag)
        {
            this.UpdateTouch();
            this.CheckBounds();
        }
    }

    /// <summary>
    /// Mouse counterpart of UpdateTouch, driven by the Fire1 button and a DragState machine. While
    /// no press is active, any glide continues.
    /// </summary>
    private void UpdateEditor()
    {
        switch (this._currentState)
        {
            case DragState.None:
                if (Input.GetButtonDown("Fire1"))
                {
                    this._elapsedTime = 0f;
                    this._velocity = Vector3.zero;
                    Vector3 position = Vector3.zero;
                    position.x = Input.mousePosition.x;
                    this._initialPoint = this._camera.ScreenToWorldPoint(position);
                    this._currentPosition = this._offset.localPosition;
                    this._currentState = DragState.Dragging;
                    break;
                }
                this.ApplyVelocity();
                break;

            case DragState.Dragging:
                if (!Input.GetButtonUp("Fire1"))
                {
                    this._elapsedTime += Time.deltaTime;
                    Vector3 mousePoint = new Vector3();
                    mousePoint.x = Input.mousePosition.x;
                    this._currentPoint = this._camera.ScreenToWorldPoint(mousePoint);
                    Vector3 delta = new Vector3();
                    delta.x = (this._currentPoint.x - this._initialPoint.x) * this._scale.x;
                    this._offset.localPosition = this._currentPosition + delta;
                    break;
                }
                this._currentState = DragState.None;
                // A release with zero elapsed time and zero distance yields 0/0 = NaN. That result
                // is discarded, so the velocity zeroed on press is kept.
                Vector3 velocity = (this._currentPoint - this._initialPoint) * this._scale.x;
                velocity /= this._elapsedTime;
                if (!float.IsNaN(velocity.x) && !float.IsNaN(velocity.y) && !float.IsNaN(velocity.z))
                {
                    this._velocity = velocity;
                }
                this._decayElapsedTime = 0f;
                break;
        }
    }

    private void UpdateTouch()
    {
        // Only the first touch is tracked. Began records the start point (x only, with y and z
        // zero) and the offset at that moment. Moved sets the offset to that start plus the scaled
        // finger delta.
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                this._touchStarted = true;
                this._elapsedTime = 0f;
                this._velocity = Vector3.zero;
                Vector3 position = Vector3.zero;
                position.x = touch.position.x;
                this._initialPoint = this._camera.ScreenToWorldPoint(position);
                this._currentPosition = this._offset.localPosition;
            }
            if (this._touchStarted)
            {
                if (touch.phase == TouchPhase.Moved)
                {
                    this._elapsedTime += Time.deltaTime;
                    Vector3 touchPoint = new Vector3();
                    touchPoint.x = touch.position.x;
                    this._currentPoint = this._camera.ScreenToWorldPoint(touchPoint);
                    Vector3 delta = new Vector3();
                    delta.x = (this._currentPoint.x - this._initialPoint.x) * this._scale.x;
                    this._offset.localPosition = this._currentPosition + delta;
                }
                else if ((touch.phase == TouchPhase.Ended) && (this._elapsedTime > Time.deltaTime))
                {
                    this._velocity.z = 0f;
                    this._velocity.y = 0f;
                    this._velocity.x = (this._currentPoint.x - this._initialPoint.x) * this._scale.x;
                    this._velocity.x /= this._elapsedTime;
                    this._decayElapsedTime = 0f;
                }
            }
        }
        else
        {
            this._touchStarted = false;
            this.ApplyVelocity();
        }
    }

    public enum DragState
    {
        None,
        Dragging
    }
}
