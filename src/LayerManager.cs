/*
 * Coordinates three groups of LayerControllers: Start creates every layer, and the movement
 * methods pass touch and rotation input on to the world layers only. HandleDay and HandleNight
 * record the requested time of day; while enabled they animate the change as two chained
 * five-second coroutine phases, where the outgoing sky layers recolor and fade out, then the
 * incoming ones are switched on and fade in while the world layers recolor. While not enabled, the
 * change is applied at once after one frame. Setting _hasDayCycle to false makes the animated
 * changes do nothing.
 */
using System.Collections;
using Syvelix.BravaVo;
using UnityEngine;

public class LayerManager : MonoBehaviour, IDayCycleListener
{
    bool _performingTouch;

    public LayerController[] _worldLayers;
    public LayerController[] _dayLayers;
    public LayerController[] _nightLayers;

    /// <summary>
    /// Read by each LayerController.UpdateCircleMovement, which skips inertia while it is true.
    /// </summary>
    public bool PerformingTouch
    {
        get { return _performingTouch; }
    }

    WorldBackground _dayBackground;
    WorldBackground _nightBackground;

    public bool _hasDayCycle = true;
    private bool _isDayTime = true;

    private bool _enabled;

    /// <summary>
    /// Initializes the list of WorldLayers.
    /// </summary>
    private void Start()
    {
        CreateWorldLayers();
    }

    /// <summary>
    /// Creates the world, day and night layers.
    /// </summary>
    void CreateWorldLayers()
    {
        CreateLayer(_worldLayers);
        CreateLayer(_dayLayers);
        CreateLayer(_nightLayers);
    }

    void CreateLayer(LayerController[] layerList)
    {
        foreach (var layer in layerList)
        {
            layer.CreateLayer(this);
        }
    }

    void SetDay()
    {
        foreach (var layer in _dayLayers)
        {
            layer.Enable();
        }
        foreach (var layer in _nightLayers)
        {
            layer.Disable();
        }
        foreach (var layer in _worldLayers)
        {
            layer.SetAsDay();
        }
    }

    void SetNight()
    {
        foreach (var layer in _nightLayers)
        {
            layer.Enable();
        }
        foreach (var layer in _dayLayers)
        {
            layer.Disable();
        }
        foreach (var layer in _worldLayers)
        {
            layer.SetAsNight();
        }
    }

    public void StartMovement()
    {
        foreach (var layer in _worldLayers)
        {
            layer.StartMovement();
        }
    }

    /// <summary>
    /// Waiting one frame lets Start run CreateWorldLayers first when this begins before the first
    /// frame, so the layers' controller arrays exist before SetDay or SetNight reach them.
    /// </summary>
    IEnumerator InitializeDayCycle()
    {
        yield return null;

        // Only _isDayTime decides the state here; _hasDayCycle is not checked, so the snap happens
        // even with the cycle turned off.
        if (_isDayTime)
        {
            SetDay();
        }
        else
        {
            SetNight();
        }
    }

    IEnumerator DayNightCycle()
    {
        while (true)
        {
            yield return StartCoroutine(TransitionDayNight());
            yield return StartCoroutine(TransitionNightDay());
        }
    }

    /// <summary>
    /// With _hasDayCycle false this finishes at once and nothing changes; otherwise the sky phase
    /// runs to completion before the world phase starts, since each is awaited.
    /// </summary>
    IEnumerator TransitionDayNight()
    {
        if (_hasDayCycle)
        {
            yield return StartCoroutine(TransitionSkyDayNight(5f));
            yield return StartCoroutine(TransitionWorldDayNight(5f));
        }
    }

    /// <summary>
    /// The leading one-frame wait delays SetDay, which makes the day layers active, the night
    /// layers inactive and the world layers day-colored, so the fade starts from the day state.
    /// </summary>
    IEnumerator TransitionSkyDayNight(float duration)
    {
        yield return null;

        SetDay();

        float currentTime = 0f;
        float percentage = 0f;

        // percentage runs from 0 toward 1 but never reaches it inside the loop: with duration 5
        // and frames of 0.02 s, the last value is about 4.98 / 5 = 0.996.
        while (currentTime < duration)
        {
            percentage = currentTime / duration;

            foreach (var controller in _dayLayers)
            {
                controller.TransitionDayNight(percentage);
                controller.FadeOut(percentage);
            }

            currentTime += Time.deltaTime;

            yield return null;
        }
    }

    IEnumerator TransitionWorldDayNight(float duration)
    {
        float currentTime = 0f;
        float percentage = 0f;

        // Switching to night activates the night layers and deactivates the day layers that just
        // faded out; the world layers and night layers then receive the same percentage each
        // frame.
        SetNight();

        while (currentTime < duration)
        {
            percentage = currentTime / duration;

            foreach (var controller in _worldLayers)
            {
                controller.TransitionDayNight(percentage);
            }

            foreach(var controller in _nightLayers)
            {
                controller.TransitionDayNight(percentage);
                controller.FadeIn(percentage);
            }

            currentTime += Time.deltaTime;

            yield return null;
        }
    }

    IEnumerator TransitionNightDay()
    {
        if (_hasDayCycle)
        {
            yield return StartCoroutine(TransitionSkyNightDay(5f));
            yield return StartCoroutine(TransitionWorldNightDay(5f));
        }
    }

    IEnumerator TransitionSkyNightDay(float duration)
    {
        yield return null;
        SetNight();

        float currentTime = 0f;
        float percentage = 0f;

        while (currentTime < duration)
        {
            percentage = currentTime / duration;

            foreach (var controller in _nightLayers)
            {
                controller.TransitionNightDay(percentage);
                controller.FadeOut(percentage);
            }

            currentTime += Time.deltaTime;

            yield return null;
        }
    }

    IEnumerator TransitionWorldNightDay(float duration)
    {
        float currentTime = 0f;
        float percentage = 0f;

        SetDay();

        while (currentTime < duration)
        {
            percentage = currentTime / duration;

            foreach (var controller in _worldLayers)
            {
                controller.TransitionNightDay(percentage);
            }

            foreach(var controller in _dayLayers)
            {
                controller.TransitionNightDay(percentage);
                controller.FadeIn(percentage);
            }

            currentTime += Time.deltaTime;

            yield return null;
        }
    }

    /// <summary>
    /// Loops thought all layers and updates its position, checking for Rotation and Inertia Parameters.
    /// </summary>
    public void UpdateAllLayersMovement()
    {
        foreach (var controller in _worldLayers)
        {
            controller.UpdateCircleMovement();
        }  
    }

    /// <summary>
    /// Stops the movement.
    /// </summary>
    /// <param name="frameCounts">The frame count used for dragging.</param>
    public void StopMovement(float frameCounts)
    {
        foreach (var controller in _worldLayers)
        {
            controller.StopMovement(frameCounts);
        }
    }

    /// <summary>
    /// Called when there is an touch.
    /// </summary>
    /// <param name="offset">The offset of the touch.</param>
    public void TouchMovement(float offset)
    {
        foreach (var controller in _worldLayers)
        {
            controller.TouchMovement(offset);
        }
    }

    public void Rotate(float offset)
    {
        foreach (var controller in _worldLayers)
        {
            controller.Rotate(offset);
        }
    }

    public void ClearManager()
    {
        foreach (var controller in _worldLayers)
        {
            controller.ClearLayer();
        }
    }

    /// <summary>
    /// Registration happens before _enabled is set, so a HandleDay or HandleNight call made during
    /// registration takes the immediate InitializeDayCycle path instead of a transition.
    /// </summary>
    void OnEnable()
    {
        DayCycleManager.RegisterWorldTimeListener(this);

        _enabled = true;
    }

    /// <summary>
    /// StopAllCoroutines halts any transition mid-fade, leaving layers at whatever percentage they
    /// last received.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
        DayCycleManager.UnregisterWorldTimeListener(this);

        _enabled = false;
    }

    /// <summary>
    /// While enabled, a night request starts the animated day-to-night sequence without checking
    /// _isDayTime, so a repeated night request replays the whole transition.
    /// </summary>
    public void HandleNight()
    {
        _isDayTime = false;

        if (_enabled)
        {
            StartCoroutine(TransitionDayNight());
        }
        else
        {
            StartCoroutine(InitializeDayCycle());
        }
    }

    public void HandleDay()
    {
        _isDayTime = true;

        if (_enabled)
        {
            StartCoroutine(TransitionNightDay());
        }
        else
        {
            StartCoroutine(InitializeDayCycle());
        }
    }
}
