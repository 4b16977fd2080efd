/*
 * Makes a tappable lamp that plays a shuffled playlist while lit. On enable it shows the off
 * animation and starts playback itself after a delay. A tap that raycasts onto its own collider
 * toggles playback, and Update moves to the next song once the current one stops sounding. Init
 * must supply the camera before taps are detected. Disabling stops the song and hides the light
 * effect.
 */
using Syvelix.BravaVo;
using System.Collections;
using UnityEngine;


public class SkinnableLullabyPlayer : InteractableItem {
    [SerializeField]
    private float _autoStartDelay = 1f;

    [SerializeField]
    private GameObject _lightFxPrefab;
    [SerializeField]
    private string[] _songs;

    [SpineAnimation]
    [SerializeField]
    private string _lampOnAnimation;

    [SpineAnimation]
    [SerializeField]
    private string _lampOffAnimation;

    [SerializeField]
    private string _lampSound;


    private string[] _songPlaylist;
    private GameObject _lightFx;
    private bool _isPlaying;
    private int _currentSongIndex;
    private BoxCollider _boxCollider;
    private Camera _camera;
    private SkeletonAnimation _skeletonAnimation;
    /// <summary>
    /// Cleared in OnDisable so that a pending Intro wait does not start playback after the lamp is
    /// disabled.
    /// </summary>
    private bool _intro;


    private void Awake() {
        _boxCollider = GetComponent<BoxCollider>();
        _skeletonAnimation = GetComponent<SkeletonAnimation>();
    }

    private void OnEnable() {
        _intro = true;
        StartCoroutine(Intro());
    }

    private void OnDisable() {
        _intro = false;
        StopSongPlayback();
    }

    private IEnumerator Intro() {
        if (_lightFx != null) {
            _lightFx.SetActive(false);
        }

        _skeletonAnimation.state.SetAnimation(0, _lampOffAnimation, true);
        yield return new WaitForSeconds(_autoStartDelay);

        if (!_isPlaying && _intro) {
            StartSongPlayback();
        }
    }

    public void Init(Camera camera) {
        _camera = camera;
    }


    private void Update() {
        CheckLampInput();

        // When the current song has stopped, the index wraps: with three songs it goes 0, 1, 2, 0
        // and replays the same shuffled order.
        if (_isPlaying && !AudioManager.Instance.SoundPlaying(_songPlaylist[_currentSongIndex])) {
            _currentSongIndex = _currentSongIndex + 1 < _songPlaylist.Length ? _currentSongIndex + 1 : 0;
            AudioManager.Instance.Play(_songPlaylist[_currentSongIndex], false);
        }
    }

    private void CheckLampInput() {
        if (_camera != null && _boxCollider != null) {
            if (Input.GetMouseButtonDown(0)) {
                var ray = _camera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit) && hit.collider == _boxCollider) {
                    string gameObjectName = gameObject.name;
                    // Strips the word and the clone suffix, so the logged name is the prefab name
                    // without them.
                    gameObjectName = gameObjectName.Replace("Lullaby", string.Empty).Replace("(Clone)", string.Empty);
                    LogInteraction(gameObjectName);

                    if (_isPlaying) {
                        // Stopping plays the lamp sound here, while starting plays it inside
                        // StartSongPlayback, so each toggle sounds once.
                        AudioManager.Instance.Play(_lampSound, false);
                        StopSongPlayback();
                    }
                    else {
                        StartSongPlayback();
                    }
                }
            }
        }
    }

    private void CreateLightFx() {
        // The light effect is built only once and then reused. It sits under the lamp's parent
        // with a large collider centred on itself.
        if (_lightFx == null) {
            _lightFx = GameObject.Instantiate(_lightFxPrefab) as GameObject;
            _lightFx.transform.parent = transform.parent;
            _lightFx.transform.localScale = _lightFxPrefab.transform.localScale;
            _lightFx.transform.localPosition = new Vector3(1034, 704, -100);
            BoxCollider boxCollider = _lightFx.GetComponent<BoxCollider>();
            if (boxCollider != null) {
                boxCollider.center = Vector3.zero;
                boxCollider.size = new Vector3(3000, 2000, 0);
            }
        }
    }

    void StartSongPlayback() {
        _isPlaying = true;
        _skeletonAnimation.state.SetAnimation(0, _lampOnAnimation, true);
        AudioManager.Instance.Play(_lampSound, false);
        AnalyticsManager.Instance.LogFlurryTimedEvent("LullabySongPlayback");

        CreateLightFx();

        // Each start reshuffles a fresh copy, which leaves the serialized _songs order untouched.
        _songPlaylist = new string[_songs.Length];
        System.Array.Copy(_songs, _songPlaylist, _songs.Length);
        Shuffle(_songPlaylist);

        _lightFx.SetActive(true);
        _currentSongIndex = 0;
        AudioManager.Instance.Play(_songPlaylist[_currentSongIndex], false);
    }

    void StopSongPlayback() {
        _isPlaying = false;
        _skeletonAnimation.state.SetAnimation(0, _lampOffAnimation, true);
        AnalyticsManager.Instance.LogFlurryEndTimedEvent("LullabySongPlayback");

        // The playlist is null until the first start, so a stop from OnDisable before any playback
        // skips the audio call.
        if (AudioManager.Instance != null && _songPlaylist != null) {
            AudioManager.Instance.Stop(_songPlaylist[_currentSongIndex]);
        }

        if (_lightFx != null) {
            _lightFx.SetActive(false);
        }
    }

    private void Shuffle(string[] texts) {
        // Swaps each position i with a random index from i to the end, since integer Range
        // excludes its maximum. Empty or one-item arrays stay unchanged.
        for (int i = 0; i < texts.Length; i++) {
            var tmp = texts[i];
            var randomIndex = UnityEngine.Random.Range(i, texts.Length);
            texts[i] = texts[randomIndex];
            texts[randomIndex] = tmp;
        }
    }
}
