/*
 * Runs the playground menu: the back button or Escape returns to the world scene, and each
 * minigame button opens its game, first downloading that game's resource bundle if it isn't ready.
 * The scene manager calls Activated whenever the scene is shown; the first call wires the button
 * handlers through Initialize, and every call hides the learn-to-draw button for unsupported
 * languages, lowers the music and re-arms the Escape guard. Destroyed clears the wiring flag so
 * the next activation wires the buttons again. While enabled, the component also follows the day
 * cycle and switches the camera background between the day and night colors.
 */
using UnityEngine;
using Syvelix.BravaVo;
using Syvelix.BravaVo.UI;

public class SkinnablePlaygroundController : MonoBehaviour, IDayCycleListener, ISceneLifeCycleListener {

        public SkinnablePlaygroundGameButton[] _minigameButtons;
        public BackButton _backButton;
        public Camera _camera;
        public Color _dayColor;
        public Color _nightColor;
        /// <summary>
        /// Set by the first Escape so repeated presses load the world only once; cleared on each
        /// activation.
        /// </summary>
        private bool _androidBackPressed;

        /// <summary>
        /// True once the buttons are wired, which keeps the back handler from being subscribed a
        /// second time.
        /// </summary>
        private bool _awaked;
        private float _bgFullWidth;

        // Use this for initialization
        void Awake() {
                // Registers for the Activated, Desactived and Destroyed callbacks from the scene
                // manager.
                SceneManager.RegisterLifeCycleListener(gameObject, this);
        }

        void Start() {
        }

        // Update is called once per frame
        void Update() {
                // On Android the system back key arrives as Escape.
                if (Input.GetKeyUp(KeyCode.Escape)) {
                        if (!_androidBackPressed) {
                                _androidBackPressed = true;
                                GoToWorldHandler();
                        }
                }
        }

        public void Activated(bool reuse, string lastSceneName) {
                if (!_awaked) {
                        Initialize();
                }
                DisableLearnToDrawIfNeeded();
                if (AudioManager.Instance != null) {
                        // Music drops to 0.1 while here; GoToWorldHandler fades it back up to 1 on
                        // leaving.
                        AudioManager.Instance.DecreaseBackgroundVolumeWithFade(0.1f);
                }

                _androidBackPressed = false;
        }

        public void Desactived() {
        }

        public void Destroyed() {
                _awaked = false;
        }

        void GoToWorldHandler() {
                if (AudioManager.Instance != null) {
                        AudioManager.Instance.Play("Back");
                        AudioManager.Instance.IncreaseBackgroundVolumeWithFade(1);
                }

                AnalyticsManager.Instance.LogFlurryEndTimedEvent("Abriu o novo Vagão de Passatempos");
                SceneManager.Instance.LoadScene(SceneData.SceneCategory.World, true, string.Empty);
        }

        void OpenMiniGameHandler(SceneData.SceneCategory minigame) {
                if (AudioManager.Instance != null) {
                        AudioManager.Instance.Play("Confirm");
                }

                // A game's resources download on its first tap, under the download message; the
                // game opens when the message closes, if they are in by then and the playground is
                // still shown.
                if (!BundlesManager.Instance.IsResourcesBundleReady(minigame)) {
                        BundlesManager.Instance.Load(minigame);
                        WindowsManager.Instance.ShowDownloadResourcesPopup(DownloadingResourcesFeedback.GetDownloadOnlyOnceText(), () => {
                                // When this succeeds, the recursive call passes the ready check
                                // and takes the launch path below.
                                if (gameObject.activeInHierarchy && BundlesManager.Instance.IsResourcesBundleReady(minigame)) OpenMiniGameHandler(minigame);
                        });
                        return;
                }

                // The analytics name comes from the current skin, so the same minigame can log
                // under different names.
                string miniGameName = SkinManager.Instance.GetSceneName(minigame);
                System.Collections.Generic.Dictionary<string, string> confirmationParameters = new System.Collections.Generic.Dictionary<string, string>();
                confirmationParameters.Add("brincadeira", miniGameName);
                AnalyticsManager.Instance.LogEvent("Abriu Brincadeira", confirmationParameters);
                AnalyticsManager.Instance.LogFlurryTimedEvent("Abriu Brincadeira: " + miniGameName);
                SceneManager.Instance.LoadScene(minigame, true, string.Empty);
        }

        private void SetupButtons() {
                // This uses +=, so running SetupButtons twice would fire the handler twice; the
                // _awaked check in Activated prevents that.
                _backButton.TouchNotification += GoToWorldHandler;

                foreach (SkinnablePlaygroundGameButton miniGameButton in _minigameButtons) {
                        // Plain assignment replaces any earlier handler, so reassigning here never
                        // stacks.
                        miniGameButton.TouchNotification = (OpenMiniGameHandler);
                }
        }

        private void DisableLearnToDrawIfNeeded() {
                string language = LocationProvider.Instance.CurrentContentLocation.LocationLanguage;
                foreach (SkinnablePlaygroundGameButton miniGameButton in _minigameButtons) {
                // Learn-to-draw stays only for "pt-br" and "en-us"; with "es-es" the button is
                // hidden and its handler dropped, and nothing in this class shows it again.
                if( miniGameButton.MinigameScene == SceneData.SceneCategory.LearnToDrawGame && !language.Equals("pt-br") && !language.Equals("en-us")) {
                                miniGameButton.gameObject.SetActive(false);
                                miniGameButton.TouchNotification = null;
                        }
                }
        }

        public void Initialize() {
                // Set before wiring so Activated skips Initialize on later calls.
                _awaked = true;
                SetupButtons();
        }

        private void OnEnable() {
                // Paired with OnDisable, so the camera color only changes while the playground is
                // enabled.
                DayCycleManager.RegisterWorldTimeListener(this);
        }

        private void OnDisable() {
                DayCycleManager.UnregisterWorldTimeListener(this);
        }

        public void HandleNight() {
                _camera.backgroundColor = _nightColor;
        }

        public void HandleDay() {
                _camera.backgroundColor = _dayColor;
        }
}
