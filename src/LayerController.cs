/*
 * Wraps one world layer: CreateLayer instantiates the layer prefab under this object and collects
 * its CircleController, DayCycleColorController and WorldBackground components, and the other
 * methods pass one call on to each collected component. Circle movement follows a touch protocol:
 * TouchMovement accumulates DragDistance while rotating, StopMovement turns that drag into Speed,
 * and UpdateCircleMovement applies inertia only while the owning LayerManager reports no touch.
 * CreateLayer must run before the day-cycle and fade calls, whose arrays stay null until then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Syvelix.BravaVo;

public class LayerController : MonoBehaviour
{
    public WorldLayer _worldLayer;

    LayerManager _layerManager;

    List<CircleController> _layerCircleControllers;
    List<GameObject> _layerObjects;

    DayCycleColorController[] _dayCycleColorControllers;
    WorldBackground[] _worldBackgrounds;

    void Awake()
    {
        _layerCircleControllers = new List<CircleController>();
        _layerObjects = new List<GameObject>();
    }

    void Update()
    {

    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void CreateLayer(LayerManager layerManager)
    {
        _layerManager = layerManager;
        // Circle controllers come from the new instance only; the day-cycle controllers and
        // backgrounds below are searched under this whole object, skipping inactive children.
        var layer = UnityEngine.Object.Instantiate(_worldLayer.LayerObject);
        var circleControllers = layer.GetComponentsInChildren<CircleController>();
        layer.transform.SetParentAndCopyTransform(transform);
        // After parenting, scale is reset to the prefab's own local scale and z becomes the
        // layer's Depth, keeping x and y.
        layer.transform.localScale = _worldLayer.LayerObject.transform.localScale;
        layer.transform.localPosition = new Vector3(layer.transform.localPosition.x, layer.transform.localPosition.y, _worldLayer.Depth);

        foreach (var circleController in circleControllers)
        {
            _layerCircleControllers.Add(circleController);
            _layerObjects.Add(circleController.gameObject);
        }

        _dayCycleColorControllers = GetComponentsInChildren<DayCycleColorController>();
        _worldBackgrounds = GetComponentsInChildren<WorldBackground>();
    }

    public void SetAsDay()
    {
        foreach (var dayCycleController in _dayCycleColorControllers)
        {
            dayCycleController.SetAsDay();
        }
    }

    public void SetAsNight()
    {
        foreach (var dayCycleController in _dayCycleColorControllers)
        {
            dayCycleController.SetAsNight();
        }
    }

    public void TransitionDayNight(float t)
    {
        foreach (var dayCycleController in _dayCycleColorControllers)
        {
            dayCycleController.TransitionDayNight(t);
        }
    }

    public void TransitionNightDay(float t)
    {
        foreach (var dayCycleController in _dayCycleColorControllers)
        {
            dayCycleController.TransitionNightDay(t);
        }
    }

    public void FadeOut(float t)
    {
        foreach (var background in _worldBackgrounds)
        {
            background.FadeOut(t);
        }
    }

    public void FadeIn(float t)
    {
        foreach (var background in _worldBackgrounds)
        {
            background.FadeIn(t);
        }
    }

    /// <summary>
    /// Sets every tracked circle's Speed to zero; DragDistance is left as it is.
    /// </summary>
    public void StartMovement()
    {
        foreach (var circleController in _layerCircleControllers)
        {
            circleController.Speed = 0;
        }
    }

    /// <summary>
    /// Turns the drag accumulated by TouchMovement into Speed: DragDistance 30 over 10 frames gives
    /// Speed 3, and the drag is reset for the next touch. A frameCounts of 0 gives an infinite
    /// Speed, or NaN when the drag is also 0.
    /// </summary>
    public void StopMovement(float frameCounts)
    {
        foreach (var circleController in _layerCircleControllers)
        {
            circleController.Speed = circleController.DragDistance / frameCounts;
            circleController.DragDistance = 0;
        }
    }

    public void Rotate(float offset)
    {
        foreach (var circleController in _layerCircleControllers)
        {
            circleController.Rotate(offset);
        }
    }

    public void UpdateCircleMovement()
    {
        foreach (var circleController in _layerCircleControllers)
        {
            // Inertia is skipped while the manager reports a touch in progress; the regular speed
            // applies either way.
            if (!_layerManager.PerformingTouch)
            {
                circleController.PerformInertia();
            }
            circleController.PerformRegularSpeed();
        }
    }

    public void TouchMovement(float offset)
    {
        foreach (var circleController in _layerCircleControllers)
        {
            // Example: offset 2 with _angularSpeed 1.5 adds 3 to DragDistance, which StopMovement
            // later divides by the frame count.
            circleController.DragDistance += offset * circleController._angularSpeed;
            circleController.Rotate(offset);

            // Even with a manual spin, we want to keep performing inertia and speed, which will allow for a nice drag on "touchend"
            circleController.PerformInertia();
            circleController.PerformRegularSpeed();
        }
    }

    /// <summary>
    /// Only the circle list is emptied, so later movement calls do nothing; day-cycle controllers,
    /// backgrounds and _layerObjects are kept.
    /// </summary>
    public void ClearLayer()
    {
        _layerCircleControllers.Clear();
    }
}
