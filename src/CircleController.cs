/*
 * Moves an object along an arc of a circle around a pivot found by name, turning it to face
 * outward from the centre. When auto-initialising, Start calls Init with the serialized radius and
 * angle, and Init records the arc and places the object once. After that, Rotate, PerformInertia
 * and PerformRegularSpeed all feed degree deltas into IncrementPositionAtCircleInDegrees. That
 * method wraps the angle within the arc, raises LapCompleted on each wrap and recomputes position
 * and rotation. Rotations requested before initialisation are kept in _angleOffset and become part
 * of the starting angle.
 */
using UnityEngine;
using System;

public class CircleController : MonoBehaviour
{
    public const float DefaultCircleRadius = 2.5f;
    /// <summary>
    /// PerformInertia stops moving once the speed's magnitude is at or below this value; each call
    /// first cuts the speed by SlowDown, that is 5 percent.
    /// </summary>
    private const float SpeedThreshold = 0.01f;
    private const float SlowDown = 0.05f;

    public bool _antiClockWise = false;

    private bool _wrapAroundArc = true;

    /// <summary>
    /// circleOrigin.
    /// </summary>
    private Transform _circleOrigin;

    private float _offsetInDegrees;

    /// <summary>
    /// Angulo em radia para calculo do deslocamento.
    /// </summary>
    private float _offsetInRadias;

    /// <summary>
    /// Span of the arc in degrees; Init sets it equal to _arcAngle, and the lower wrap adds it
    /// back.
    /// </summary>
    private float _arcDegrees = 180.0f;

    public int _arcAngle = 90;

    public float _yOffSet;

    public Transform _anchor;

    /// <summary>
    /// Radius cache.
    /// </summary>
    private float _radius;

    private float _currentAngle = 0.0f;

    /// <summary>
    /// Angulo acumulado.
    /// </summary>
    private float _accumulatedAngle = 0.0f;

    /// <summary>
    /// Velocidade.
    /// </summary>
    private float _speed = 0.0f;

    /// <summary>
    /// Distancia de Drag..
    /// </summary>
    private float _dragDistance = 0.0f;

    protected bool _initialized;
    public bool _autoInitialize = true;

    public float _angularSpeed = 1f;
    public bool _randomizeAngle;

    public float ZRotation;
    public float _radiusOffset;
    public float _angleOffset;

    public float AngleInDegrees
    {
        get { return _currentAngle; }
    }

    public float RadiusInDegrees
    {
        get { return _radius; }
        set { _radius = value; }
    }

    public float AngleInRadians
    {
        get { return Mathf.PI * _currentAngle / 180; }
    }

    public float AccumulatedAngle
    {
        get { return _accumulatedAngle; }
    }

    public float Speed 
    {
        get { return _speed; } 
        set { _speed = value; }
    }

    public float DragDistance 
    {
        get { return _dragDistance; } 
        set { _dragDistance = value; }
    }

    public float _regularSpeed;
    public bool _canMoveOnStartup;
    public Action LapCompleted;

    public float RegularSpeed
    {
        get { return _regularSpeed; }
        set { _regularSpeed = value; }
    }

    void Awake()
    {
        WorldManager.RegisterWorldCircleListener(this);
    }

    void OnDestroy()
    {
        WorldManager.UnregisterWorldCircleListener(this);
    }

    // Use this for initialization
    void Start()
    {
        if (_autoInitialize)
        {
            var angle = 0;
            if(_randomizeAngle)
            {
                // Integer Random.Range excludes its upper bound, so the jitter is a whole number
                // from -15 to 14 degrees.
                angle = UnityEngine.Random.Range(-15, 15);
            }
            // The _radiusOffset field is passed in as the radius.
            Init(_radiusOffset, new Vector2(0.0f, 0.0f), _angleOffset+angle , _arcAngle);    
        }
    }

    public void Init(float radius, Vector2 origin, float angle, int arcAngle, bool wrapAround = true, float depthOffset = 0.0f)
    {
        _circleOrigin = GameObject.Find ("WorldLayersPivot").transform;
        _wrapAroundArc = wrapAround;

        _radius = radius;

        // _accumulatedAngle starts at the same value but is never wrapped, so it follows the total
        // rotation.
        _currentAngle = angle;

        _accumulatedAngle = _currentAngle;

        _arcAngle = arcAngle;

        // Centres the arc on the top of the circle, e.g. arc 90 gives 90 - 45 = 45 degrees. The
        // _arcAngle field takes the arcAngle parameter first, and divides as integers.
        _offsetInRadias = Mathf.PI / 2.0f - Mathf.Deg2Rad * (_arcAngle / 2) ;

        _offsetInDegrees = Mathf.Rad2Deg * _offsetInRadias;

        _arcDegrees = _arcAngle;

        if (_anchor != null)
        {
            Vector3 pos = _anchor.position;
            pos.z += depthOffset;
            _anchor.position = pos;
        }

        // Only the first Init places the object; later calls change radius, angle and arc without
        // moving it until the next increment.
        if (!_initialized)
        {
            _initialized = true;
            IncrementPositionAtCircleInDegrees(0);
        }
    }

    /// <summary>
    /// Increments the position at circle in degrees.
    /// </summary>
    /// <param name="amount">Amount.</param>
    public void IncrementPositionAtCircleInDegrees(float amount)
    {
        if (_initialized)
        {
            _currentAngle = _currentAngle + amount;

            _accumulatedAngle = _accumulatedAngle + amount;

            if (_wrapAroundArc)
            {

                // Example with arc 90: the offset is 45, so the angle is kept between 45 and 135.
                // An angle of 137 wraps to 47 and 44 wraps to 134, and each wrap fires
                // LapCompleted.
                if (_currentAngle >= (_arcAngle + _offsetInDegrees))
                {
                    _currentAngle = _currentAngle - _arcAngle;
                    if(LapCompleted != null)
                    {
                        LapCompleted();
                    }
                }
                else if (_currentAngle <= (_offsetInDegrees))
                {
                    _currentAngle = _currentAngle + _arcDegrees;
                    if(LapCompleted != null)
                    {
                        LapCompleted();
                    }
                }                
            }
            // theta plus _offsetInRadias equals the current angle in radians, so the object sits
            // at radius times (cos, sin) of _currentAngle, and at 90 degrees it is straight above
            // the pivot. The y is then shifted by _yOffSet minus DefaultCircleRadius.
            var theta = Mathf.Deg2Rad * (_currentAngle - _offsetInDegrees);

            var objectDisplacementX = (_radius * Mathf.Cos(_offsetInRadias + theta)) + _circleOrigin.localPosition.x;
            var objectDisplacementY = (_radius * Mathf.Sin(_offsetInRadias + theta)) + _circleOrigin.localPosition.y + _yOffSet - DefaultCircleRadius;
            var currentZ = transform.position.z;

            // World x and y are set first, then local z is forced to 0, so the object stays on its
            // parent's plane whatever the pivot's depth.
            transform.position = new Vector3(objectDisplacementX, objectDisplacementY, currentZ);
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
            transform.localRotation = Quaternion.identity;
            // The rotation is _currentAngle minus 90 plus ZRotation, so at 90 degrees the object
            // is upright and elsewhere it tilts outward from the centre.
            transform.Rotate(0, 0, (_currentAngle - 90.0f + ZRotation));

        }
    }

    /// <summary>
    /// Rotate the specified offset.
    /// </summary>
    /// <param name="offset">Offset.</param>
    public void Rotate(float offset)
    {
        if (_initialized)
        {
            // Motion is clockwise by default, and _antiClockWise negates the scaled offset. Before
            // Init the offset is stored instead, and Start adds _angleOffset to the starting
            // angle.
            IncrementPositionAtCircleInDegrees(!_antiClockWise ? offset * _angularSpeed : -(offset * _angularSpeed));
        }
        else
        {
            _angleOffset += offset;
        }
    }

    /// <summary>
    /// Aplica Inertia.
    /// </summary>
    public void PerformInertia()
    {
        // Example: a speed of 1 decays to 0.95, then 0.9025 and so on, so the object moves on 90
        // calls in all. After that the speed is left at that small value and no longer applied.
        if (Mathf.Abs(_speed) > SpeedThreshold)
        {
            _speed *= (1.0f - SlowDown);

            IncrementPositionAtCircleInDegrees(!_antiClockWise ? _speed : -_speed);
        }
    }

    public void PerformRegularSpeed()
    {
        if (_regularSpeed > 0.0f)
        {
            // The sign here is the reverse of Rotate and PerformInertia: without _antiClockWise
            // the angle decreases, by _regularSpeed degrees per second scaled by Time.deltaTime.
            IncrementPositionAtCircleInDegrees(!_antiClockWise ? -_regularSpeed * Time.deltaTime : _regularSpeed * Time.deltaTime);
        }
    }

    public float GetInitialPositionInDegrees()
    {
        return _angleOffset;
    }
}
