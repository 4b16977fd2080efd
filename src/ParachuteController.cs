/*
 * Plays a one-time intro in steps driven from Update. First the background gradient fades out;
 * then the main camera descends to y 0 while Lupi drifts, grows and sways; then the world rotates
 * until the first locomotive reaches 90 degrees. AnimationFinished snaps the camera, notifies
 * WorldManager, stores the started flag in scene state and destroys this object. Start calls it at
 * once when the flag is already set, skipping the sequence.
 */
using UnityEngine;
using Syvelix.BravaVo;

public class ParachuteController : MonoBehaviour
{
    private const string StartedStateKey = "intro_started";
    private const float GradientSpeed = 1f;
    private const float CameraSpeed = 0.375f;
    private const float CameraInitialPositionInY = 2;
    private const float CameraFinalPositionInY = 0;
    private const float LupiShakeSpeed = 3;
    private const float LupiInitialScale = 2.5f;
    private const float LupiScaleSpeed = 0.003f;
    private const float LupiShakeAngle = 1;
    private const float LupiInitialX = -2f;
    private const float LupiYSpeed = 0.3f;
    private const float LupiAngularCoefficient = 2.5f;

    private float _loopShakeTime;
    private float _lupiRelativeY = 0.75f;
    private float _gradientAlpha = 1;
    private bool _animationStepOneCompleted;
    private bool _animationStepTwoCompleted;
    private bool _animationStepThreeCompleted;

    public GameObject _lupi;
    public GameObject _background;

    private void Start()
    {
        if((bool)SceneStateUtils.GetSceneState(StartedStateKey, false))
        {
            _animationStepOneCompleted = true;
            _animationStepTwoCompleted = true;
            _animationStepThreeCompleted = true;
            AnimationFinished();
        }
        else
        {
            _animationStepOneCompleted = false;
            _animationStepTwoCompleted = false;
            _animationStepThreeCompleted = false;
        }
        _lupi.transform.localScale = Vector3.one * LupiInitialScale;
        _loopShakeTime = 0;
    }

    void Update()
    {
        if(!_animationStepOneCompleted)
        {
            // AnimatingGradient returns true only after the gradient has fully faded, so the
            // camera and Lupi wait for it. Step one ends when the camera reports reaching its
            // final y.
            if(AnimatingGradient())
            {
                if(AnimatingCamera())
                {
                    AnimateLupi();
                }
                else
                {
                    _animationStepOneCompleted = true;
                }
            }
        }
        else if(!_animationStepTwoCompleted)
        {
            if(!AnimatingLocomotive())
            {
                _animationStepTwoCompleted = true;
            }
        }
        else if(!_animationStepThreeCompleted)
        {
            AnimationFinished();
        }
    }

    private bool AnimatingLocomotive()
    {
        CircleController locomotiveCircle = WorldManager.FirstLocomotiveCircleController;
        // Lerp clamps its factor, so angles below 0 rotate at 4 and 45° gives 2.125. The speed is
        // passed per frame, not scaled by frame time.
        if(locomotiveCircle.AngleInDegrees < 90)
        {
            float angularSpeed =  Mathf.Lerp(4 , 0.25f, locomotiveCircle.AngleInDegrees / 90);
            WorldManager.RotateWorld(angularSpeed);
            return true;
        }
        else
        {
            return false;
        }
    }

    private bool AnimatingGradient()
    {
        // Subtracting Time.deltaTime (frame time) keeps the fade rate independent of how long the
        // app has been running.
        _gradientAlpha -= Time.deltaTime * GradientSpeed;
        // Starting from alpha 1 at 1 per second, the fade lasts about one second before the
        // renderer is switched off.
        if(_gradientAlpha < 0)
        {
            _gradientAlpha = 0;
            _background.GetComponent<Renderer>().enabled = false;
        }
        _background.GetComponent<Renderer>().material.color = new Color(0.35f, 0.86f, 0.9f, _gradientAlpha);
        return !_background.GetComponent<Renderer>().enabled;
    }

    private void AnimateLupi()
    {
        if(_lupi.GetComponent<Renderer>().isVisible)
        {
            // Grows by 0.003 each frame while visible, so the growth depends on frame rate.
            _lupi.transform.localScale = new Vector3(_lupi.transform.localScale.x + LupiScaleSpeed, _lupi.transform.localScale.y + LupiScaleSpeed, _lupi.transform.localScale.z);
        }
        _lupiRelativeY -= Time.deltaTime * LupiYSpeed;
        // X tracks the camera's descent: camera y 2 gives -2, y 1 gives 0.5 and y 0 gives 3. Y
        // stays _lupiRelativeY above the camera, and that offset drops 0.3 per second from 0.75.
        _lupi.transform.position = new Vector3(LupiInitialX - (Camera.main.transform.position.y - CameraInitialPositionInY) * LupiAngularCoefficient, 
                                               Camera.main.transform.position.y + _lupiRelativeY, 
                                               _lupi.transform.position.z);
        if(_lupi.GetComponent<Renderer>().isVisible)
        {
            _loopShakeTime += Time.deltaTime;
            // Sways ±25 degrees with a period of about 2.1 s (2π / 3); the shake clock advances
            // only while Lupi is visible.
            float rotationDeg = Mathf.Sin(LupiShakeSpeed * _loopShakeTime) * LupiShakeAngle * 25 ;
            _lupi.transform.localRotation = Quaternion.Euler(0, 0, rotationDeg);
        }
    }

    private bool AnimatingCamera()
    {
        float y;
        Vector3 pos = Camera.main.transform.position;
        y = pos.y - Time.deltaTime * CameraSpeed;
        // At 0.375 per second, a descent from y 2 takes about 5.3 s. The frame that would reach 0
        // returns false without moving the camera, leaving the final snap to AnimationFinished.
        if (y <= CameraFinalPositionInY)
        {
            y = CameraFinalPositionInY;
            return false;
        }
        Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, y, Camera.main.transform.position.z);
        return true;
    }

    private void AnimationFinished()
    {
        Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, CameraFinalPositionInY, Camera.main.transform.position.z);
        WorldManager.IntroExecuted();
        SceneStateUtils.SetSceneState(StartedStateKey, true);
        // Destroy takes effect after the current frame, so the flag assignment below still runs.
        Destroy(this.gameObject);
        _animationStepThreeCompleted = true;
    }
}
