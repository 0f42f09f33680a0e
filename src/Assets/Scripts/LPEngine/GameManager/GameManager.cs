/*
 * Persistent singleton that owns the scene-level managers, exposes them through static accessors
 * and keeps the main save. The first instance claims GAME in Awake and survives scene loads. Its
 * Start runs Init, which loads the save, starts the scene controller, wires player and camera
 * signals and initialises the other managers in a fixed order; the scene controller's callback
 * later marks IS_INITIALIZED and fires one-shot listeners. Pause requests go through SetPause to
 * PauseManager and out through OnPauseUpdated. The save stores a level index that
 * ContinueGameHelper maps to and from scene names.
 */
using System;
using Norvonor.Apartment.Cameras;
using Norvonor.Datas;
using Norvonor.LPEngine.Cameras;
using Norvonor.LPEngine.Dialogs;
using Norvonor.LPEngine.Inputs;
using Norvonor.LPEngine.Interactables;
using Norvonor.LPEngine.Players;
using Norvonor.LPEngine.SaveLoad;
using Norvonor.LPEngine.SceneControllers;
using Norvonor.LPEngine.Sounds;
using Norvonor.LPEngine.NorvonorSystem;
using Norvonor.LPEngine.Tutorials;
using Norvonor.LPEngine.Utilities;
using UnityEngine;
using UnityEngine.SceneManagement;
using Norvonor.LPEngine.Lights;
using Norvonor.LPEngine.Transitions;

namespace Norvonor.LPEngine
{
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first Awake; every static accessor below reads through it.
        /// </summary>
        public static GameManager GAME;

        private LogToFile _logToFile;
        
        public static BaseSaveManager SAVE;
        
        public static bool IS_INITIALIZED = false;
        private static bool COMING_FROM_CHAPTER_SELECT = false;
        public static bool SHOULD_SHOW_QUIT_BUTTON = true;
        /// <summary>
        /// Raised by SetPause with the combined pause state from PauseManager and the GameObject
        /// that asked.
        /// </summary>
        public static Action<bool, System.Object> OnPauseUpdated;

        [SerializeField]
        private BaseSceneController _sceneController;

        [SerializeField]
        private BaseInputManager _inputManager;

        [SerializeField]
        private PauseManager _pauseManager;

        [SerializeField]
        private BaseNorvonorManager _norvonorManager;

        [SerializeField]
        private BaseDialogManager _dialogManager;

        [SerializeField]
        private Interactables.InteractionUI _interactionUi;

        [SerializeField]
        private TransitionManager _transitionManager;

        [SerializeField]
        private PlayerLoadingSpotManager _loadingSpotManager;
        
        [SerializeField]
        private CameraManager _cameraManager;

        [SerializeField]
        private LightSettingController _lightSettingController;

        [SerializeField]
        private BaseAudioListenerController _audioListenerController;

        [SerializeField]
        private MusicManager _musicManager;

        [SerializeField]
        private AmbientAudioManager _ambientAudioManager;

        [SerializeField]
        private Options.OptionsManager _optionsManager;

        [SerializeField]
        private ContinueGameHelper _continueGameHelper;

        [SerializeField]
        private TutorialManager _tutorialManager;

        private const string GAME_SAVE_KEY = "MAIN_SAVE_KEY";
        private const string GAME_GROUP_ID = "GAME";

        private GameSave _save;

        private BasePlayerAndCameraSingleton _playerAndCamera;

        private BasePlayer _player;

        private BaseCameraController _cameraController;

        /// <summary>
        /// One-shot listeners: they are invoked once the scene controller finishes Init and then
        /// cleared. The static OnGameManagerInitialized property reads and writes this field on
        /// GAME.
        /// </summary>
        private Action _onGameManagerInitialized;

        public static BaseSceneController SCENE => GAME._sceneController;

        public static BaseNorvonorManager NORVONOR => GAME._norvonorManager;
        public static BaseInputManager INPUT => GAME._inputManager;
        public static PauseManager PAUSE => GAME._pauseManager;
        public static BaseDialogManager DIALOG => GAME._dialogManager;
        public static TransitionManager TransitionManager => GAME._transitionManager;
        public static PlayerLoadingSpotManager LOADINGSPOT => GAME._loadingSpotManager;
        public static CameraManager CAMERA => GAME._cameraManager;
        public static LightSettingController LIGHTS => GAME._lightSettingController;
        public static BasePlayerAndCameraSingleton PLAYER => GAME._playerAndCamera;
        public static BaseAudioListenerController AUDIO_LISTENER => GAME._audioListenerController;
        public static Interactables.InteractionUI INTERACTION_UI => GAME._interactionUi;
        public static MusicManager MUSIC => GAME._musicManager;
        public static TutorialManager TUTORIAL => GAME._tutorialManager;

        /// <summary>
        /// Read-once: after SetComingFromChapterSelect the first call returns true, and later calls
        /// return false until the flag is set again.
        /// </summary>
        public static bool IsComingFromChapterSelect()
        {
            var value = COMING_FROM_CHAPTER_SELECT;
            COMING_FROM_CHAPTER_SELECT = false;
            return value;
        }

        /// <summary>
        /// Besides raising the flag, this resets the session: the player singleton, scene states,
        /// dialog, all pause locks, the interaction UI and the active tutorial.
        /// </summary>
        public static void SetComingFromChapterSelect()
        {
            COMING_FROM_CHAPTER_SELECT = true;
            BasePlayerAndCameraSingleton.SetActivePCSingleton(null); //Guarantee that the current player singleton gets nulled
            SceneState.SceneStateManager.Instance.ClearSceneStates(); //Also guarantee state manager gets cleared
            DIALOG.CloseDialog();
            PAUSE.ForceUnpause();
            INTERACTION_UI.ClearInteractionUi();
            TUTORIAL.ClearActiveTutorial();
        }

        public static Action OnGameManagerInitialized
        {
            get => GAME._onGameManagerInitialized;
            set => GAME._onGameManagerInitialized = value;
        }

        private void Awake()
        {
            if (GAME == null)
            {
                GAME = this;
                _logToFile = new LogToFile(false);
                // DontDestroyOnLoad applies only to root GameObjects, so the manager is detached
                // from its parent first.
                gameObject.transform.SetParent(null);
                DontDestroyOnLoad(gameObject);
                SAVE = new SaveManager();
            }
            else
            {
                // A second copy is turned off at once and destroyed, so GAME keeps the first
                // instance.
                gameObject.SetActive(false);
                Destroy(gameObject);
            }
        }

        private void Start()
        {
            // Doing this to mitigate issues if the game manager is spawned a second time via ExternalLoadScene
            if (GAME != this) 
                return;

            Init();
        }

        private void Init()
        {
            // Load runs first so the continue-button flag is already in SceneStateManager before
            // the other managers initialise.
            Load();

            // PostSceneControllerInit runs when the scene controller reports that it is done,
            // which may be after the rest of Init returns.
            _sceneController.Init(() => PostSceneControllerInit());
            BasePlayerAndCameraSingleton.OnBasePlayerChange += OnBasePlayerChange;
            _cameraManager.OnActivePlayerCameraChanged += OnActiveCameraChanged;

            _playerAndCamera = BasePlayerAndCameraSingleton.GetActivePCS();
            OnBasePlayerChange(_playerAndCamera); //Did this because the singleton will not send a message on startup.;

            _transitionManager.Init();
            _dialogManager.Init();
            _lightSettingController.Init();
            _interactionUi.Init();
            _ambientAudioManager.Init();

            _audioListenerController.Init();
            
            _optionsManager.Init();

            // The listener starts muted and is raised to 1 with a transition argument of 1, so
            // audio fades in at startup.
            AUDIO_LISTENER.SetVolume(0f);
            AUDIO_LISTENER.TransitionVolume(1f, 1f);
        }

        private void PostSceneControllerInit()
        {
            IS_INITIALIZED = true;
            _onGameManagerInitialized?.Invoke();
            _onGameManagerInitialized = null;
        }

        #region Signal Receivers
        /// <summary>
        /// Caches the new player and camera controller; a null notification is ignored and the
        /// previous references stay. The camera is registered and becomes the follow target only
        /// when the controller and its camera both exist. The player's Interactor is handed to the
        /// interaction UI.
        /// </summary>
        private void OnBasePlayerChange(BasePlayerAndCameraSingleton obj)
        {
            if (obj == null)
                return;

            _playerAndCamera = obj;
            _player = obj.Player;
            _cameraController = obj.Camera;

            if (_cameraController != null && _cameraController.Camera != null)
            {
                _cameraManager.SetMainCamera(_cameraController.Camera);
                _norvonorManager.SetFollow(_cameraManager.GetActiveCamera().transform);
            }

            if (_player != null)
            {
                var interactor = _player.GetComponent<Interactor>();
                _interactionUi.SetInteractor(interactor);
            }
        }

        /// <summary>
        /// A null camera leaves the previous follow target in place.
        /// </summary>
        private void OnActiveCameraChanged(ActiveCameraChangedArgs obj)
        {
            if(obj.NewActiveCamera != null)
                _norvonorManager.SetFollow(obj.NewActiveCamera.transform);
        }

        #endregion

        /// <summary>
        /// Listeners get the combined state, not the request. With locks "A" and "B" held,
        /// SetPause(false, sender, "A") still raises OnPauseUpdated with true. An empty key sets
        /// the master lock.
        /// </summary>
        public void SetPause(bool isPaused, GameObject sender, string key = "")
        {
            _pauseManager.SetPause(isPaused, key);
            bool paused = _pauseManager.IsPaused();
            _interactionUi.SetPauseState(paused);
            OnPauseUpdated?.Invoke(paused, sender);
        }

        #region Save Load

        /// <summary>
        /// Returns the index of the first loaded scene, in SceneManager order, that the helper maps
        /// to 0 or more. If none match it returns 0, the same value as a match at index 0.
        /// </summary>
        public int GetCurrentSceneIndex()
        {
            var activeSceneCount = SceneManager.sceneCount;

            for (int i = 0; i < activeSceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);
                var index = _continueGameHelper.GetSceneIndex(scene.name);

                if(index >= 0)
                {
                    return index;
                }
            }

            return 0;
        }

        /// <summary>
        /// To call when the SAVE will get changed externally
        /// </summary>
        public void RefreshLoadData()
        {
            Load();
        }

        public void ContinueGame()
        {
            // LevelSave defaults to -1; a negative value means no saved level, so there is nothing
            // to continue.
            if(_save.LevelSave < 0)
            {
                return;
            }

            _continueGameHelper.LoadChapter(_save.LevelSave);
        }

        public void ClearSave()
        {
            // Resets to the defaults (LevelSave -1, GlowBonesPosition 1) and writes them at once.
            _save = new GameSave();
            Save();
        }

        private void Load()
        {
            _save = SAVE.RestoreSaveData<GameSave>(GAME_SAVE_KEY, GAME_GROUP_ID);

            _continueGameHelper.SetContinueGameButtonActive(_save.LevelSave >= 0);
        }

        /// <summary>
        /// Every change to the save goes through here: the GameSave is handed to SAVE under the
        /// main key and group, then SAVE.Save is called.
        /// </summary>
        private void Save()
        {
            SAVE.StoreSaveData(GAME_SAVE_KEY, _save, GAME_GROUP_ID);
            SAVE.Save();
        }

        public void SaveCurrentLevel(string levelName)
        {
            // A negative index is stored as it is and hides the continue button; 0 or more shows
            // it.
            var levelIndex = _continueGameHelper.GetSceneIndex(levelName);

            _continueGameHelper.SetContinueGameButtonActive(levelIndex >= 0);
            _save.LevelSave = levelIndex;
            Save();
        }

        public void SaveGlowbonesPosition(int positionId)
        {
            _save.GlowBonesPosition = positionId;
            Save();
        }

        /// <summary>
        /// Retrieve a game manager save value. If that value is not found in the game manager, then it will return an empty string
        /// </summary>
        public string LoadValue(string loadkey)
        {
            // Covers calls made before Init has loaded the save. If loading still gives null, a
            // default GameSave is used so GetValue has an object to read.
            if (_save == null)
            {
                Load();
                
                if (_save == null)
                {
                    _save = new GameSave();
                }
            }

            return _save.GetValue(loadkey);
        }

        #endregion

        [Serializable]
        public class GameSave
        {
            public int LevelSave = -1;

            public int GlowBonesPosition = 1;

            public string GetValue(string loadkey)
            {
                switch (loadkey)
                {
                    // Matches the key that ContinueGameHelper writes to SceneStateManager;
                    // GlowBonesPosition 1 returns "1". Any other key returns an empty string.
                    case "glowbones_setup":
                    {
                        return GlowBonesPosition.ToString();
                    }

                    default:
                    {
                        break;
                    }
                }

                return "";
            }
        }
    }
}
