/*
 * Drives one ant sprite that wanders and, once clicked, flees off screen. Update runs a small
 * state machine. Spawn places the ant and fades its panel in while the state is held at None, so
 * the ant stands still, then sets Walking; OnClick plays a sound and calls Run, which switches to
 * Running. Both moving states share FlipUpdate and a boundary check: walking reflects off the
 * camera box, while running hands control to Escape, which fades out and reports through OnEscape.
 * Awake must run before Width, Height or the bounds are used.
 */
using System;
using UnityEngine;
using System.Collections;

public class AntController : InteractableItem
{
    private enum State
    {
        Walking,
        Running,
        None
    }

    public UIPanel _panel;
    public UISprite _sprite;

    public Action<AntController> OnEscape;

    public float Width{ get { return _width; } }

    public float Height{ get { return _height; } }

    /// <summary>
    /// Index into _directions, 0 to 7, counted counter-clockwise from right in 45-degree steps.
    /// </summary>
    private int _currentDirection = 0;
    private float _flipPeriod = .2f;
    private float _decisionPeriod = .5f;
    private float _lastFlipElapsedTime = 0f;
    private float _lastDecisionElapsedTime = 0f;
    private State _state = State.None;
    /// <summary>
    /// Position at the end of the last move, restored by Reflect so a bounced ant never stays
    /// outside the box.
    /// </summary>
    private Vector3 _lastPosition;
    private int _currentRunDirectionIndex = 0;
    private float _cameraLimitTop;
    private float _cameraLimitBottom;
    private float _cameraLimitRight;
    private float _cameraLimitLeft;
    private float _width;
    private float _height;

    private Vector3 _originalDirection = new Vector3(1, 0, 0);
    private Vector3[] _directions = new Vector3[]{
        new Vector3(1, 0, 0), 			//DIREITA
        new Vector3(.707f, .707f, 0), 	//DIREITA-CIMA
        new Vector3(0, 1, 0), 			//CIMA
        new Vector3(-.707f, .707f, 0),	//CIMA-ESQUERDA
        new Vector3(-1, 0, 0), 			//ESQUERDA
        new Vector3(-.707f, -.707f, 0),	//ESQUERDA-BAIXO
        new Vector3(0, -1, 0),			//BAIXO
        new Vector3(.707f, -.707f, 0),	//BAIXO-DIREITA
    };
    /// <summary>
    /// Offsets added to the run heading in turn, so a running ant zigzags one step to either side;
    /// with heading 2 it moves along 1, 2, 3, 2 and repeats.
    /// </summary>
    private int[] _runDirectionsIndices = new int[]{ -1, 0, 1, 0 };

    private string[] _clickAudioKeys = new string[] { "AntPressed01", "AntPressed02" };

    private void Awake()
    {
        // Size in world units; the move speeds and CheckBoundaries both use the width, so speeds
        // are in ant widths per second.
        _width = _sprite.width * _sprite.transform.lossyScale.x;
        _height = _sprite.height * _sprite.transform.lossyScale.y;
        
        // A box of height 2 and width twice the aspect ratio around the camera position, fixed
        // once at Awake.
        _cameraLimitTop = Camera.main.transform.position.y + 1;
        _cameraLimitBottom = Camera.main.transform.position.y - 1;
        _cameraLimitRight = Camera.main.transform.position.x + Camera.main.aspect;
        _cameraLimitLeft = Camera.main.transform.position.x - Camera.main.aspect;
    }

    private void Update()
    {
        switch (_state)
        {
            case State.Walking:
                FlipUpdate();
                WalkUpdate();
                break;
            case State.Running:
                FlipUpdate();
                RunUpdate();
                break;
        }

    }

    private void Run()
    {     
        // Rounds a diagonal heading up to the next axis heading and leaves axis headings alone: 3
        // becomes 4, and 7 becomes 8, which wraps to 0.
        _currentDirection = (_currentDirection + (_currentDirection % 2)) % 8;
        _state = State.Running;
    }

    public IEnumerator Spawn(Vector2 spawnPosition)
    {		
        var localPosition = transform.position;
        localPosition.x = spawnPosition.x;
        localPosition.y = spawnPosition.y;
        transform.position = localPosition;

        _currentDirection = UnityEngine.Random.Range(0, 7);
        _state = State.None;
        yield return StartCoroutine(_panel.AlphaFade(0f, 1f, .5f));

        _state = State.Walking;
    }

    private void RunUpdate()
    {
        float speed = 8;
        // Adding 8 before the modulo keeps the result non-negative when the offset is -1 and the
        // heading is 0.
        int currentDirection = (_currentDirection + _runDirectionsIndices[_currentRunDirectionIndex] + 8) % 8;
        Vector3 force = _width * _directions[currentDirection] * speed * Time.deltaTime;
        transform.localRotation = Quaternion.FromToRotation(_originalDirection, _directions[currentDirection]);
        transform.Translate(force, Space.World);

        _lastDecisionElapsedTime += Time.deltaTime;
        // Steps the zigzag every decision period over 8, which is 0.0625 seconds with the default
        // period.
        if (_lastDecisionElapsedTime > _decisionPeriod / 8)
        {
            _lastDecisionElapsedTime = 0f;
            _currentRunDirectionIndex = (_currentRunDirectionIndex + 1) % _runDirectionsIndices.Length;
        }

        // Leaving the box while running starts the escape, which sets the state to None, so Update
        // stops calling RunUpdate.
        CheckBoundaries(Escape);

        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.PlayIfDifferent("AntRunning");
        }

        _lastPosition = transform.position;
    }

    public void WalkUpdate()
    {
        float speed = 1;
        Vector3 force = _width * _directions[_currentDirection] * speed * Time.deltaTime;
        transform.localRotation = Quaternion.FromToRotation(_originalDirection, _directions[_currentDirection]);
        transform.Translate(force, Space.World);
        
        _lastDecisionElapsedTime += Time.deltaTime;
        if (_lastDecisionElapsedTime > _decisionPeriod)
        {
            _lastDecisionElapsedTime = 0f;
            // The integer range excludes 2, so every half second the heading turns by -1, 0 or +1
            // step.
            int rand = UnityEngine.Random.Range(-1, 2);
            _currentDirection = (_currentDirection + rand + 8) % 8;
        }
        
        CheckBoundaries(Reflect);
        
        _lastPosition = transform.position;
    }

    private void FlipUpdate()
    {
        _lastFlipElapsedTime += Time.deltaTime;
        if (_lastFlipElapsedTime > _flipPeriod)
        {
            _lastFlipElapsedTime = 0f;
            //flip
            var scale = transform.localScale;
            // Negating y mirrors the sprite across its heading every 0.2 seconds while the ant
            // moves.
            scale.y = -scale.y;
            transform.localScale = scale;
        }
    }

    private void CheckBoundaries(Action onOutOfBounds)
    {
        // Half the width is used on every side because the ant rotates; with the camera at y 0, an
        // ant 0.2 wide at y 0.95 reaches 1.05 and passes the top limit of 1.
        var antTop = transform.position.y + _width / 2;
        var antBottom = transform.position.y - _width / 2;
        var antLeft = transform.position.x - _width / 2;
        var antRight = transform.position.x + _width / 2;
        
        //out of bounds
        if (antLeft < _cameraLimitLeft || antRight > _cameraLimitRight || antTop > _cameraLimitTop || antBottom < _cameraLimitBottom)
        {           
            onOutOfBounds.Fire();
        }
    }

    private void Escape()
    {
        // Clearing the state stops movement while the fade runs; OnEscape is raised only after the
        // fade completes.
        _state = State.None;
        StartCoroutine(Escaping());
    }

    private IEnumerator Escaping()
    {
        yield return StartCoroutine(FadeOut());
        
        if (OnEscape != null)
        {
            OnEscape(this);
        }
    }

    public IEnumerator FadeOut()
    {
        yield return StartCoroutine(_panel.AlphaFade(1f, 0f, .5f));
    }

    private void Reflect()
    {
        // Four steps turn the heading 180 degrees, so 1 becomes 5; resetting the timer delays the
        // next random turn by a full period.
        _lastDecisionElapsedTime = 0f;
        _currentDirection = (_currentDirection + 4) % 8;
        transform.position = _lastPosition;
    }

    private string GetClickAudioKey()
    {
        int index = UnityEngine.Random.Range(0, _clickAudioKeys.Length);
        return _clickAudioKeys[index];
    }

    private void OnClick()
    {
        LogInteraction();

        // The ant still runs when no AudioManager instance exists.
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.Play(GetClickAudioKey(), false);
        }
        Run();
    }

    public void Stop()
    {
        _state = State.None;
    }
}
