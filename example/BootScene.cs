/*
 * Builds the boot scene's object tree in code once UnityHost runs Build for the scene named Boot:
 * a GameManager root with manager children, and a rect named Canvas under it that holds every UI
 * rect. Each component goes on through Add, which reuses a component of the same type already on
 * the object and then hands each (name, value) pair to UnityHost.SetField. The Build helpers
 * return the component that a GameManager field needs, so the GameManager is added last, after all
 * its parts exist. Text data comes from files in a Data folder under the program's base directory.
 */
using System;
using System.IO;
using Norvonor.LPEngine.Cameras;
using Norvonor.LPEngine.Colors;
using Norvonor.LPEngine.Dialogs;
using Norvonor.LPEngine.Inputs;
using Norvonor.LPEngine.Interactables;
using Norvonor.LPEngine.NorvonorSystem;
using Norvonor.LPEngine.Options;
using Norvonor.LPEngine.Players;
using Norvonor.LPEngine.SceneControllers;
using Norvonor.LPEngine.SceneState;
using Norvonor.LPEngine.Sounds;
using Norvonor.LPEngine.Transitions;
using Norvonor.LPEngine.Tutorials;
using Norvonor.LPEngine.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Norvonor.LPEngine.Example
{
    /// <summary>
    /// The host's part for the boot scene: Unity would load its objects from scene data, here they are built in code,
    /// with their serialized fields set as the scene sets them.
    /// </summary>
    public static class BootScene
    {
        public const string SCENE_NAME = "Boot";

        public static void Register()
        {
            // Build is only handed over here, so Register has to come before
            // SceneManager.LoadScene with this name, as Program does.
            UnityHost.RegisterScene(SCENE_NAME, Build);
        }

        public static void Build()
        {
            // The root gets the GameManager itself at the end of Build, and every manager object
            // is a child of it.
            var root = new GameObject("GameManager");
            // UI rects go under this Canvas rect, while the managers that drive them sit under
            // root.
            var ui = Ui("Canvas", root.transform);

            var sceneState = Child("SceneState", root.transform);
            Add<SceneRequirementVerifier>(sceneState, ("_sceneRequirementsJson", DataAsset("SceneRequirements.json")));
            // GetComponent finds the verifier because the Add just before put it on this same
            // SceneState object.
            Add<SceneStateManager>(sceneState, ("_verifier", sceneState.GetComponent<SceneRequirementVerifier>()));
            Add<SoundManager>(Child("SoundManager", root.transform));
            // The default colour provider sits on its own DefaultColors child and is built first
            // so it can be passed in.
            Add<ColorProviderManager>(Child("Colors", root.transform), ("_defaultColorProvider", Add<KeyedColorProvider>(Child("DefaultColors", root.transform))));
            // There are two mappings: a default-constructed one, then black text on a white
            // background. OptionsManager later passes its rounded DialogueColorMapping option to
            // this component's ApplyMapping.
            var colorMappings = Add<DialogueColorMappings>(Child("DialogueColorMappings", root.transform), ("_mappings", new[]
            {
                new DialogueColorMappings.TwoColorMapping(),
                new DialogueColorMappings.TwoColorMapping { TextColor = Color.black, BgColor = Color.white }
            }));

            var input = Child("Input", root.transform);
            // Each input manager gets its own child under Input, and the hub is given all three.
            var inputHub = Add<InputManagerHub>(input,
                ("_keyboard", Add<KeyboardInputManager>(Child("Keyboard", input.transform))),
                ("_controller", Add<ControllerInputManagerNew>(Child("Controller", input.transform))),
                ("_touch", Add<MobileInputManager>(Child("Touch", input.transform))));

            var cameras = Add<CameraManager>(Child("Cameras", root.transform));
            var music = Add<MusicManager>(Child("Music", root.transform));
            var overrideMusic = Child("OverrideMusic", root.transform);
            // The override MusicObject plays through its own AudioSource on the same object and is
            // keyed override.
            Add<MusicObject>(overrideMusic, ("_source", overrideMusic.AddComponent<AudioSource>()), ("_key", "override"),
                ("_clip", UnityHost.MakeAudioClip("OverrideMusic", 60f)));
            // The MusicManager was added before this object existed, so its reference is set here
            // directly.
            UnityHost.SetField(music, "_overrideMusicObject", overrideMusic.GetComponent<MusicObject>());

            var listener = Child("AudioListener", root.transform);
            // The AudioListener sits on the controller's own object and is passed to it.
            var listenerController = Add<AudioListenerController>(listener, ("_audioListener", listener.AddComponent<AudioListener>()));

            // Arguments run left to right, so root's children are created in this order before
            // GameManager is added to root. The cameras, input hub, music and listener built above
            // are the same objects passed in here.
            var game = Add<GameManager>(root,
                ("_sceneController", Add<SimpleSceneController>(Child("SceneController", root.transform))),
                ("_inputManager", inputHub),
                ("_pauseManager", Add<PauseManager>(Child("Pause", root.transform))),
                ("_norvonorManager", Add<NorvonorManager>(Child("Norvonor", root.transform))),
                ("_dialogManager", BuildDialogs(root.transform, ui)),
                ("_interactionUi", BuildInteractionUi(root.transform, ui)),
                ("_transitionManager", BuildTransitions(root.transform, ui)),
                ("_loadingSpotManager", Add<PlayerLoadingSpotManager>(Child("LoadingSpots", root.transform))),
                ("_cameraManager", cameras),
                ("_lightSettingController", BuildLights(root.transform)),
                ("_audioListenerController", listenerController),
                ("_musicManager", music),
                ("_ambientAudioManager", Add<AmbientAudioManager>(Child("Ambient", root.transform))),
                ("_optionsManager", Add<OptionsManager>(Child("Options", root.transform), ("_dialogueColorMappings", colorMappings))),
                ("_continueGameHelper", BuildContinueGameHelper(root.transform)),
                ("_tutorialManager", BuildTutorials(root.transform, ui)));
        }

        /// <summary>
        /// Splits the dialog system: its managers sit on a Dialogs child of root, and its visuals
        /// on a DialogRoot rect under the canvas.
        /// </summary>
        private static DialogManagerWithTransitions BuildDialogs(Transform parent, Transform ui)
        {
            var dialogs = Child("Dialogs", parent);
            var dialogRoot = Ui("DialogRoot", ui);
            // A ScriptableObject made at run time, with none of its fields set.
            var portraits = ScriptableObject.CreateInstance<PortraitProviderObject>();
            // The background Image goes on DialogRoot itself, while text, portrait and name each
            // get a child rect.
            var lineHandler = Add<PortraitDialogLineHandler>(dialogRoot.gameObject,
                ("_dialogText", Ui("DialogText", dialogRoot).gameObject.AddComponent<TextMeshProUGUI>()),
                ("_dialogBG", dialogRoot.gameObject.AddComponent<Image>()),
                ("_portraitImage", Ui("Portrait", dialogRoot).gameObject.AddComponent<Image>()),
                ("_nameText", Ui("Name", dialogRoot).gameObject.AddComponent<TextMeshProUGUI>()),
                ("_portraitProviderObject", portraits));
            // Three component types share the dialogs object. The two fade arguments, both 0.25,
            // need separate children, because a second Add on one object would return the first
            // FadeTransitionArgs and overwrite it.
            return Add<DialogManagerWithTransitions>(dialogs,
                ("_dialogRoot", dialogRoot.gameObject),
                ("_dialogLoader", Add<DialogLoader>(dialogs, ("_textAssetCollection", ScriptableObject.CreateInstance<TextAssetCollection>()))),
                ("_lineHandler", lineHandler),
                ("_dialogSoundPlayer", Add<DialogSoundPlayer>(dialogs)),
                ("_defaultTransitionOut", Add<FadeTransitionArgs>(Child("DialogTransitionOut", dialogs.transform), ("_duration", 0.25f))),
                ("_defaultTransitionIn", Add<FadeTransitionArgs>(Child("DialogTransitionIn", dialogs.transform), ("_duration", 0.25f))));
        }

        /// <summary>
        /// InteractionUI and its handlers sit under root, each handler on its own child. The three
        /// text roots, SlideOn, WordWrite and FadeOn, are rects under InteractionRoot on the
        /// canvas, each with its own child named Text.
        /// </summary>
        private static InteractionUI BuildInteractionUi(Transform parent, Transform ui)
        {
            var interaction = Child("InteractionUI", parent);
            var interactionRoot = Ui("InteractionRoot", ui);
            var slideOnRoot = Ui("SlideOn", interactionRoot);
            // The default arrangement, keyed default, is set to show from Vector2.left.
            var slideOn = Add<SlideOnArrangement>(slideOnRoot.gameObject,
                ("_key", "default"),
                ("_interactionUiRoot", slideOnRoot.gameObject),
                ("_interactionText", Ui("Text", slideOnRoot).gameObject.AddComponent<TextMeshProUGUI>()),
                ("_showDirection", Vector2.left));
            var wordWriteRoot = Ui("WordWrite", interactionRoot);
            var fadeOnRoot = Ui("FadeOn", interactionRoot);
            return Add<InteractionUI>(interaction,
                ("_interactionUiRoot", interactionRoot.gameObject),
                ("_defaultTextDisplayHandler", Add<SlideOnTextDisplayHandler>(Child("SlideOnHandler", interaction.transform), ("_defaultSlideOn", slideOn))),
                ("_textDisplayHandlerOverrides", new BaseTextDisplayHandler[]
                {
                    Add<WordWriteTextDisplayHandler>(Child("WordWriteHandler", interaction.transform),
                        ("_interactionUiRoot", wordWriteRoot.gameObject),
                        ("_interactionText", Ui("Text", wordWriteRoot).gameObject.AddComponent<TextMeshProUGUI>())),
                    Add<FadeOnTextDisplayHandler>(Child("FadeOnHandler", interaction.transform),
                        ("_fadeOnTextDisplayRoot", fadeOnRoot.gameObject),
                        ("_fadeOnText", Ui("Text", fadeOnRoot).gameObject.AddComponent<TextMeshProUGUI>()))
                }));
        }

        private static TransitionManager BuildTransitions(Transform parent, Transform ui)
        {
            // Unlike the other builders, the manager here is itself a rect under the canvas, and
            // each transition is a rect under TransitionRoot.
            var manager = Ui("Transitions", ui);
            var transitionRoot = Ui("TransitionRoot", manager);
            var cut = Ui("Cut", transitionRoot);
            // Each transition except Instant gets a Visual child that holds its images, and
            // carries its default arguments as a second component on its own object.
            var cutVisual = Visual(cut);
            Add<CutTransition>(cut.gameObject, ("_rootObject", cutVisual.gameObject), ("_cutImage", cutVisual.gameObject.AddComponent<Image>()),
                ("_defaultArgs", Add<CutTransitionArgs>(cut.gameObject)));
            var fade = Ui("Fade", transitionRoot);
            var fadeVisual = Visual(fade);
            Add<FadeTransition>(fade.gameObject, ("_rootObj", fadeVisual.gameObject), ("_image", fadeVisual.gameObject.AddComponent<Image>()),
                ("_defaultArgs", Add<FadeTransitionArgs>(fade.gameObject)));
            var hotdog = Ui("Hotdog", transitionRoot);
            var hotdogVisual = Visual(hotdog);
            // Hotdog and Cutout are also given the canvas rect itself.
            Add<HotdogTransition>(hotdog.gameObject, ("_root", hotdogVisual.gameObject), ("_canvasRect", ui),
                ("_panelA", Ui("PanelA", hotdogVisual).gameObject.AddComponent<Image>()),
                ("_panelB", Ui("PanelB", hotdogVisual).gameObject.AddComponent<Image>()),
                ("_defaultArgs", Add<HotdogTransitionArgs>(hotdog.gameObject)));
            var cutout = Ui("Cutout", transitionRoot);
            var cutoutVisual = Visual(cutout);
            Add<CutoutTransition>(cutout.gameObject, ("_transitionRoot", cutoutVisual.gameObject), ("_transitionCanvasRect", ui),
                ("_cutoutImage", Ui("Cutout", cutoutVisual).gameObject.AddComponent<Image>()),
                ("_panelImages", new[] { Ui("Panel", cutoutVisual).gameObject.AddComponent<Image>() }),
                ("_defaultArgs", Add<CutoutTransitionArgs>(cutout.gameObject)));
            Add<InstantTransition>(Ui("Instant", transitionRoot).gameObject);
            // The manager is given only TransitionRoot, under which the five transitions sit.
            return Add<TransitionManager>(manager.gameObject, ("_transtionRoot", transitionRoot.gameObject));
        }

        /// <summary>
        /// Makes an inactive Visual rect under a transition, so no transition image shows when the
        /// scene is built.
        /// </summary>
        private static RectTransform Visual(Transform transition)
        {
            var visual = Ui("Visual", transition);
            visual.gameObject.SetActive(false);
            return visual;
        }

        private static LightSettingController BuildLights(Transform parent)
        {
            var lights = Child("Lights", parent);
            // There are two settings: day (white light, blue sky) and night (blue light, black
            // sky). Only day is handed to the controller as the active one.
            var day = Add<LightColorSetting>(Child("Day", lights.transform), ("_key", "day"), ("_mainLightColor", Color.white), ("_skyColor", Color.blue));
            Add<LightColorSetting>(Child("Night", lights.transform), ("_key", "night"), ("_mainLightColor", Color.blue), ("_skyColor", Color.black));
            return Add<LightSettingController>(lights, ("_activeLightColorSetting", day));
        }

        private static ContinueGameHelper BuildContinueGameHelper(Transform parent)
        {
            var chapters = ScriptableObject.CreateInstance<ChapterSelectDataObject>();
            // FromJsonOverwrite fills the new instance in place from ChapterSelectData.json.
            JsonUtility.FromJsonOverwrite(DataAsset("ChapterSelectData.json").text, chapters);
            var helper = Child("ContinueGame", parent);
            // DataAsset reads SceneRequirements.json again, so the helper gets a second TextAsset
            // with the same text as the verifier's. Its fade arguments sit on the helper's own
            // object with default values.
            return Add<ContinueGameHelper>(helper,
                ("_chapterSelectData", chapters),
                ("_sceneRequirementsJson", DataAsset("SceneRequirements.json")),
                ("_args", Add<FadeTransitionArgs>(helper)));
        }

        private static TutorialManager BuildTutorials(Transform parent, Transform ui)
        {
            // Views are rects under a Tutorials rect on the canvas. The manager sits on a separate
            // Tutorials child of root, so the two share a name under different parents.
            var tutorialRoot = Ui("Tutorials", ui);
            // Seven views in this array order, each keyed by the string it is built with.
            var views = new BaseTutorialView[]
            {
                Tutorial<MovementPcTutorialView>("movement", tutorialRoot),
                Tutorial<TurningCameraPcTutorialView>("turning_camera", tutorialRoot),
                Tutorial<InteractionPcTutorialView>("interaction", tutorialRoot),
                Tutorial<QuickTurnPCTutorialView>("quick_turn", tutorialRoot),
                Tutorial<CartwheelPcTutorialView>("cartwheel", tutorialRoot),
                Tutorial<DrinkBeerPcTutorialView>("drink_beer", tutorialRoot),
                Tutorial<BirdwatchingPcTutorialView>("birdwatching", tutorialRoot)
            };
            return Add<TutorialManager>(Child("Tutorials", parent), ("_tutorialRoot", tutorialRoot.gameObject), ("_tutorialViews", views));
        }

        /// <summary>
        /// Builds one view: a rect named by its key with Keyboard and Controller children. Each
        /// child holds a Prompt text and a SlideOnRect that slides that same child in along
        /// Vector2.up.
        /// </summary>
        private static T Tutorial<T>(string key, Transform tutorialRoot) where T : PcTutorialView
        {
            var view = Ui(key, tutorialRoot);
            var keyboard = Ui("Keyboard", view);
            var controller = Ui("Controller", view);
            Ui("Prompt", keyboard).gameObject.AddComponent<TextMeshProUGUI>();
            Ui("Prompt", controller).gameObject.AddComponent<TextMeshProUGUI>();
            return Add<T>(view.gameObject, ("_key", key),
                ("_keyboardTutorialRoot", Add<SlideOnRect>(keyboard.gameObject, ("_slideOnRoot", keyboard.gameObject), ("_slideOnRect", keyboard), ("_showDirection", Vector2.up))),
                ("_controllerTutorialRoot", Add<SlideOnRect>(controller.gameObject, ("_slideOnRoot", controller.gameObject), ("_slideOnRect", controller), ("_showDirection", Vector2.up))));
        }

        /// <summary>
        /// Reads the file from the Data folder under the program's base directory and names the
        /// asset without its extension, so SceneRequirements.json becomes SceneRequirements. A
        /// missing file throws from File.ReadAllText and stops Build.
        /// </summary>
        private static TextAsset DataAsset(string fileName)
            => UnityHost.CreateTextAsset(Path.GetFileNameWithoutExtension(fileName), File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", fileName)));

        private static GameObject Child(string name, Transform parent)
        {
            var child = new GameObject(name);
            // Passing false keeps the new object's default local position, rotation and scale
            // under the parent instead of keeping its world placement.
            child.transform.SetParent(parent, false);
            return child;
        }

        private static RectTransform Ui(string name, Transform parent)
        {
            // Passing RectTransform gives the object one in place of a plain Transform, which the
            // cast below relies on.
            var child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent, false);
            return (RectTransform)child.transform;
        }

        private static T Add<T>(GameObject target, params (string field, object value)[] fields) where T : Component
        {
            // Reuses a T already on the object, so two Add calls for one type on one object give
            // the same component, and the second overwrites fields set by the first.
            var component = target.GetComponent<T>() ?? target.AddComponent<T>();
            foreach (var (field, value) in fields)
            {
                // Pairs are set in order, so a name given twice ends with its last value.
                UnityHost.SetField(component, field, value);
            }
            return component;
        }
    }
}
