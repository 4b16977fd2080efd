/*
 * Runs the lullaby scene. It stretches a Spine background horizontally to the screen's aspect
 * ratio, attaches an instance of each configured prefab to a named skeleton slot, and returns to
 * the world scene on the back button or Escape. Awake records the background's starting transform
 * and forces one fit; Start builds the slot objects; Update refits whenever the ratio changes. The
 * first Activated wires the back button, and day-cycle callbacks swap the camera colour.
 */
using Syvelix.BravaVo;
using System.Collections.Generic;
using UnityEngine;


public class SkinnableLullabyController : MonoBehaviour, IDayCycleListener, ISceneLifeCycleListener {
    [System.Serializable]
    public class LullabyObject {
        [SerializeField]
        private string _slotName;

        [SerializeField]
        private GameObject _prefab;

        public string SlotName {
            get { return _slotName; }
        }

        public GameObject Prefab {
            get { return _prefab; }
        }
    }

    [SerializeField]
    private BackButton _backButton;
    [SerializeField]
    private SkeletonAnimation _background;
    [SerializeField]
    private float _backgroundAspectRatio;
    [SerializeField]
    private Camera _camera;
    [SerializeField]
    private Color _dayColor;
    [SerializeField]
    private Color _nightColor;
    [SerializeField]
    private string[] _songs;
    [SerializeField]
    private string _lampSlot;

    [SerializeField]
    private LullabyObject[] _lullabyObjects;

    /// <summary>
    /// Set by Initialize and cleared by Destroyed; Activated calls Initialize only while it is
    /// false.
    /// </summary>
    private bool _awaked = false;
    /// <summary>
    /// Latches after the first Escape so that later key releases do not trigger more scene loads
    /// before Activated clears it.
    /// </summary>
    private bool _androidBackPressed;
    private float _bgFullWidth;
    private float _screenAspectRatio;
    private List<GameObject> _lullabyObjectInstances;
    private Vector3 _initialPosition;
    private Vector3 _initialScale;


    void Awake() {
        SceneManager.RegisterLifeCycleListener(gameObject, this);

        _lullabyObjectInstances = new List<GameObject>();
        _screenAspectRatio = (float)Screen.width / (float)Screen.height;

        _initialPosition = _background.transform.localPosition;
        _initialScale = _background.transform.localScale;

        // Forced because _screenAspectRatio was just set to the current ratio, so the change test
        // alone would skip the first fit.
        UpdateBackgroundAspectRatio(true);
    }


    private void Start() {
        SetupLullabyObjects();
    }

    void Update() {
        UpdateBackgroundAspectRatio();

        if (Input.GetKeyUp(KeyCode.Escape) && !_androidBackPressed) {
            _androidBackPressed = true;
            GoToWorldHandler();
        }
    }

    public void Activated(bool reuse, string lastSceneName) {
        if (!_awaked) {
            Initialize();
        }

        if (AudioManager.Instance != null) {
            AudioManager.Instance.DecreaseBackgroundVolumeWithFade(0.1f);
        }

        _androidBackPressed = false;
    }

    public void Desactived() { }

    public void Destroyed() {
        _awaked = false;
    }

    private void GoToWorldHandler() {
        if (AudioManager.Instance != null) {
            AudioManager.Instance.Play("Back", false);
            AudioManager.Instance.IncreaseBackgroundVolumeWithFade(1f);
        }

        AnalyticsManager.Instance.LogFlurryEndTimedEvent("Abriu Vagão Lullaby");
        SceneManager.Instance.LoadScene(SceneData.SceneCategory.World, true);
    }

    private void SetupLullabyObjects() {
        foreach (LullabyObject lullabyObject in _lullabyObjects) {
            GameObject go = InstantiateLullabyObject(lullabyObject);
            _lullabyObjectInstances.Add(go);

            // Only the lamp-slot object gets the camera, which its player needs in order to
            // raycast taps.
            if (lullabyObject.SlotName == _lampSlot) {
                var lampPlayer = go.GetComponent<SkinnableLullabyPlayer>();
                lampPlayer.Init(_camera);
            }
        }
    }

    private GameObject InstantiateLullabyObject(LullabyObject lullabyObject) {
        GameObject go = GameObject.Instantiate(lullabyObject.Prefab) as GameObject;
        ResetLullabyObjectScale(go);

        go.transform.localPosition = new Vector3(0, 0, go.transform.position.z - 1);

        // Each SlotName must name an existing slot of the background skeleton, whose attachment
        // then carries the instance.
        _background.skeleton.FindSlot(lullabyObject.SlotName).attachment =
            new Spine.GameObjectAttachment(go, go.name);

        return go;
    }

    private void ResetLullabyObjectScale(GameObject go) {
        // Scale is set to one under the background's grandparent, then the object is reparented to
        // the background. Reparenting keeps world scale, so localScale becomes the inverse of the
        // background's scale.
        go.transform.parent = _background.transform.parent.parent;
        go.transform.localScale = Vector3.one;

        go.transform.parent = _background.transform;
        // Dividing by y leaves the object scaled uniformly by the background's y scale. For
        // background (2, 1.5, 1), localScale goes from (0.5, 0.667, 1) to (0.75, 1, 1.5), which is
        // 1.5 on every axis relative to the grandparent.
        float fatorScale = 1f / go.transform.localScale.y;
        go.transform.localScale *= fatorScale;
    }

    private void SetupButtons() {
        _backButton.TouchNotification += GoToWorldHandler;
    }

    void UpdateBackgroundAspectRatio(bool forced = false) {
        float newScreenAspectRatio = (float)Screen.width / (float)Screen.height;

        if (forced || _screenAspectRatio != newScreenAspectRatio) {
            _screenAspectRatio = newScreenAspectRatio;
            // Only x changes. A 1.78 screen ratio against a 1.33 background ratio gives a factor
            // of about 1.33, widening the background and scaling its x position by the same
            // amount.
            var factor = _screenAspectRatio / _backgroundAspectRatio;

            var newScale = _initialScale;
            newScale.x = newScale.x * factor;
            _background.transform.localScale = newScale;

            var newPosition = _initialPosition;
            newPosition.x = newPosition.x * factor;
            _background.transform.localPosition = newPosition;

            // Attached objects are re-normalised after each refit so that they don't inherit the
            // new horizontal stretch.
            foreach (GameObject go in _lullabyObjectInstances) {
                ResetLullabyObjectScale(go);
            }
        }
    }

    #region Time Managment

    public void Initialize() {
        _awaked = true;
        SetupButtons();
    }

    void OnEnable() {
        DayCycleManager.RegisterWorldTimeListener(this);
    }

    void OnDisable() {
        DayCycleManager.UnregisterWorldTimeListener(this);
    }

    public void HandleNight() {
        _camera.backgroundColor = _nightColor;
    }

    public void HandleDay() {
        _camera.backgroundColor = _dayColor;
    }

    #endregion
}
