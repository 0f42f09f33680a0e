/*
 * Builds menus in code the way a scene would hold them, then drives them with simulated keyboard
 * input one frame at a time. MenuWorld supplies the builders: each context owns a ContextRoot with
 * the views under it and a sound player, each view has a Root, and each item has a Highlight
 * child, so the Shown, Open and Selected helpers can simply read whether those children are
 * active. Tap and Nav press a button or axis, step one frame, check whether the UI one-shot source
 * started, release, and wait three frames. The tests cover opening, moving and going back, the
 * order of context events, input delays and the pause lock, remembered selection, switches and
 * card carousels, and loading views from asset bundles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.MVC;
using Norvonor.LPEngine.SceneState;
using Norvonor.LPEngine.Sounds;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Norvonor.LPEngine.Tests
{
    /// <summary>Menus built in code as a scene holds them, the keyboard as menus read it; no test may log an exception.</summary>
    public abstract class MenuWorld : World, System.IDisposable
    {
        /// <summary>
        /// Button names as the menus read them from the keyboard input setup.
        /// </summary>
        protected const string INTERACT = "Interact_Keyboard", BACK = "Back_Keyboard", START = "Start_Keyboard";

        /// <summary>
        /// xUnit disposes the test class after each test, so an exception logged anywhere during a
        /// test fails that test.
        /// </summary>
        public void Dispose() => Assert.Empty(UnityHost.LoggedExceptions);

        /// <summary>Builds scene objects (Awake once all are built) and runs a frame for their Start.</summary>
        protected static void Scene(System.Action build)
        {
            UnityHost.Build(build);
            // The step runs one frame so each component's Start has run before the test acts.
            UnityHost.Step();
        }

        protected static RectTransform Ui(string name, Transform parent = null)
        {
            var go = new GameObject(name, typeof(RectTransform));
            // Passing false keeps local values instead of world values; with a null parent the
            // object stays at the scene root.
            go.transform.SetParent(parent, false);
            return (RectTransform)go.transform;
        }

        protected static T Ui<T>(string name, Transform parent = null, params (string, object)[] fields) where T : Component
        {
            T component = null;
            // The component is added inside its own Build, so its fields are set before it wakes.
            UnityHost.Build(() => component = Add<T>(Ui(name, parent).gameObject, fields));
            return component;
        }

        /// <summary>
        /// Action objects are named after their type, and a null parent places them at the root.
        /// </summary>
        protected static T Action<T>(Transform parent, params (string, object)[] fields) where T : Component => Ui<T>(typeof(T).Name, parent, fields);

        /// <summary>A context of the views, with short select, move, back and click sounds and a long slide sound.</summary>
        protected static BaseViewContext Context(params BaseView[] views)
        {
            // The menu object carries both the sound player and the context, while the views sit
            // under ContextRoot, which Open checks to see whether the context is shown.
            var menu = Ui("Menu");
            var root = Ui("ContextRoot", menu);
            Array.ForEach(views, view => view.transform.SetParent(root, false));
            // "_carouelClick" is the sound player's field name as it stands; the slide sound is
            // made 1 second long, far longer than the other sounds.
            var sounds = Add<ContextSoundPlayer>(menu.gameObject, ("_selectSound", Sound(0.02f)), ("_moveSelectionSound", Sound(0.02f)), ("_backSound", Sound(0.02f)),
                ("_carouelClick", Sound(0.04f)), ("_carouselSlide", Sound(1f)));
            // The first view passed becomes the start view, so callers list the view that should
            // open first at the front.
            return Add<BaseViewContext>(menu.gameObject, ("_contextRoot", root.gameObject), ("_views", views), ("_startView", views[0]), ("_contextSoundPlayer", sounds));
        }

        /// <summary>A BasicView whose root holds the items, the first selected on opening.</summary>
        protected static BasicView View(string key, params BaseViewSelectable[] items)
        {
            var view = Ui(key);
            var root = Ui("Root", view);
            Array.ForEach(items, item => item.transform.SetParent(root, false));
            // A view with no items gets no StartSelectableProvider and the field is set to null.
            var start = items.Length > 0 ? Add<StartSelectableProvider>(view.gameObject, ("_startSelectable", items[0])) : null;
            return Add<BasicView>(view.gameObject, ("_key", key), ("_root", root.gameObject), ("_startSelectableProvider", start));
        }

        /// <summary>A selectable whose selection shows its "Highlight" child.</summary>
        protected static T Item<T>(string name, params (string, object)[] fields) where T : BaseViewSelectable
        {
            var item = Ui(name);
            // The effect provider shows or hides the Highlight child, which is what Selected
            // reads.
            var effect = Add<GameobjectActiveSelectionEffectProvider>(item.gameObject, ("_selectionObject", Ui("Highlight", item).gameObject));
            // The effect field is put in front of the caller's fields, so every item gets it
            // without the caller having to list it.
            return Add<T>(item.gameObject, fields.Prepend(("_selectionEffectProvider", effect)).ToArray());
        }

        /// <summary>
        /// Each null direction leaves that side without a neighbour, so a move that way finds
        /// nothing to select.
        /// </summary>
        protected static void Link(BaseViewSelectable from, BaseViewSelectable up = null, BaseViewSelectable down = null)
            => from.With("_connections", Add<DirectConnectionsProvider>(from.gameObject, ("_upConnection", up), ("_downConnection", down)));

        /// <summary>
        /// Find returns null when the named child is missing, so these helpers only work on objects
        /// built by the builders above.
        /// </summary>
        protected static bool Selected(Component item) => item.transform.Find("Highlight").gameObject.activeSelf;

        protected static bool Shown(Component view) => view.transform.Find("Root").gameObject.activeSelf;

        protected static bool Open(BaseViewContext context) => context.transform.Find("ContextRoot").gameObject.activeSelf;

        /// <summary>
        /// Tap and Nav check this source to tell whether an input made a sound.
        /// </summary>
        protected static AudioSource UiSource => BaseSoundManager.Instance.GetOneShotAudioSource(BaseSoundManager.OneShotAudioType.UI);

        /// <summary>Presses a button for a frame, lets go, waits 3 frames; true when a UI sound started.</summary>
        protected static bool Tap(string button) => Input(() => UnityHost.PressButton(button), () => UnityHost.ReleaseButton(button));

        /// <summary>Pushes the keyboard toward 0 up, 1 right, 2 down or 3 left, as Tap does.</summary>
        protected static bool Nav(int direction) => Input(() => Axes(direction == 1 ? 1 : direction == 3 ? -1 : 0, direction == 0 ? 1 : direction == 2 ? -1 : 0), () => Axes(0, 0));

        protected static void Axes(float x, float y)
        {
            UnityHost.SetAxis("Horizontal_Keyboard", x);
            UnityHost.SetAxis("Vertical_Keyboard", y);
        }

        private static bool Input(System.Action press, System.Action release)
        {
            press();
            UnityHost.Step();
            // The check is taken in the same frame as the press, before the release.
            var played = UiSource.isPlaying;
            release();
            // Waiting three frames after the release lets the menu see the input end before the
            // next press.
            Frames(3);
            return played;
        }

        private static ContextSound Sound(float length) => new ContextSound { Clip = UnityHost.MakeAudioClip("sound", length) };
    }

    internal static class FieldExtensions
    {
        /// <summary>
        /// It returns the component so that field settings can be chained inside scene builders.
        /// </summary>
        public static T With<T>(this T component, string field, object value)
        {
            UnityHost.SetField(component, field, value);
            return component;
        }
    }

    public class MenuTests : MenuWorld
    {
        /// <summary>
        /// Builds an action whose UnityEvent adds the entry to the shared list, so the tests can
        /// record the order in which actions fire.
        /// </summary>
        private static UnityEventAction Log(List<string> log, string entry)
        {
            var onAction = new UnityEngine.Events.UnityEvent();
            onAction.AddListener(() => log.Add(entry));
            return Action<UnityEventAction>(null, ("_onAction", onAction));
        }

        [Fact]
        public void AContextOpensMovesSelectsGoesBackAndCloses()
        {
            Boot();
            DoActionViewSelectable play = null, quit = null;
            BasicView main = null, options = null;
            BaseViewContext context = null;
            Scene(() =>
            {
                // Play opens "options", Quit closes the context, and Back in options returns to
                // "main".
                context = Context(main = View("main", play = Item<DoActionViewSelectable>("Play"), quit = Item<DoActionViewSelectable>("Quit")), options = View("options"));
                play.With("_onInteract", Action<OpenViewAction>(play.transform, ("_key", "options")));
                quit.With("_onInteract", Action<CloseContextAction>(null, ("_context", context)));
                options.With("_onBackButton", Action<OpenViewAction>(options.transform, ("_key", "main")));
                Link(play, down: quit);
                // Quit reaches Play through an ordered connection in direction 0, which is up,
                // while Play reaches Quit through a direct down link.
                quit.With("_connections", Add<OrderedConnectionsProvider>(quit.gameObject, ("_connections", new[] { new OrderedConnectionsProvider.DirectionalConnection { Direction = 0, Connection = play } })));
            });
            Assert.False(Open(context));

            Action<EnterContextAction>(null, ("_context", context)).DoAction();
            Assert.True(Shown(main) && Selected(play));
            Frames(2);
            // True here means the move played a UI sound.
            Assert.True(Nav(2));
            Assert.True(Selected(quit) && !Selected(play));
            Nav(0);
            Assert.True(Selected(play));
            Assert.True(Tap(INTERACT));
            Assert.True(Shown(options) && !Shown(main));
            Assert.True(Tap(BACK));
            Assert.True(Shown(main));
            Nav(2);
            Tap(INTERACT);
            // Interacting with Quit closes the context and also clears Quit's highlight.
            Assert.False(Open(context) || Selected(quit));
        }

        [Fact]
        public void ContextsOpenAndCloseInOrderAndAllCloseAtOnce()
        {
            Boot();
            var log = new List<string>();
            BaseViewContext first = null, second = null;
            Scene(() =>
            {
                // The first context opens itself on Start, so it is already open when the test
                // begins.
                first = Context(View("main")).With("_enterContextOnStart", true);
                second = Context(View("main").With("_onViewOpened", Log(log, "view opened")).With("_onViewClosed", Log(log, "view closed")))
                    .With("_onContextEnteredAction", Log(log, "entered action")).With("_onContextExitedAction", Log(log, "exited action"));
            });
            second.OnContextOpened += () => log.Add("opened");
            second.OnContextClosed += () => log.Add("closed");
            Assert.True(Open(first));

            second.EnterContext(() => log.Add("entered callback"));
            second.ExitContext(() => log.Add("exited callback"));
            // The callback passed to EnterContext runs first, then the view's opened action, the
            // OnContextOpened event and the entered action; exiting follows the same order.
            Assert.Equal(new[] { "entered callback", "view opened", "opened", "entered action", "exited callback", "view closed", "closed", "exited action" }, log);
            // The second context is reopened so that ForceCloseAllContexts has two contexts to
            // close.
            second.EnterContext();
            log.Clear();
            Action<ForceCloseAllContexts>(null).DoAction();
            // A forced close raises only OnContextClosed; no view-closed or exited action is
            // logged.
            Assert.Equal(new[] { "closed" }, log);
            Assert.False(Open(first) || Open(second));
        }

        [Fact]
        public void InputWaitsForTheInteractDelayAndTheContextPauseLock()
        {
            Boot();
            GameObject on = null;
            BaseViewContext context = null;
            // The context waits 0.1 seconds before it accepts an interaction.
            Scene(() => context = Context(View("main", Item<ToggleSelectable>("Toggle", ("_toggleObj", on = Ui("On").gameObject)))).With("_interactionDelay", 0.1f));
            context.EnterContext();
            Frames(6);

            Tap(INTERACT);
            Assert.True(on.activeSelf);
            // A second tap right after the first falls inside the delay, so the toggle keeps its
            // state.
            Tap(INTERACT);
            Assert.True(on.activeSelf);
            Frames(6);
            GameManager.GAME.SetPause(true, null, BaseViewContext.PAUSE_LOCK);
            // While the context's pause lock is set, the tap is ignored.
            Tap(INTERACT);
            Assert.True(on.activeSelf);
            GameManager.GAME.SetPause(false, null, BaseViewContext.PAUSE_LOCK);
            Tap(INTERACT);
            Assert.False(on.activeSelf);
            context.ExitContext(null);
            context.EnterContext();
            // Re-entering the context starts the delay again, so a tap at once does nothing and
            // only the tap after six more frames toggles.
            Tap(INTERACT);
            Assert.False(on.activeSelf);
            Frames(6);
            Tap(INTERACT);
            Assert.True(on.activeSelf);
        }

        [Fact]
        public void SelectionStopsAtTheEndsSkipsHiddenItemsAndIsRemembered()
        {
            Boot();
            DoActionViewSelectable top = null, hidden = null, bottom = null, first = null, second = null;
            BaseViewContext context = null;
            Scene(() =>
            {
                var a = View("a", top = Item<DoActionViewSelectable>("Top"), hidden = Item<DoActionViewSelectable>("Hidden"), bottom = Item<DoActionViewSelectable>("Bottom"));
                var b = View("b", first = Item<DoActionViewSelectable>("First"), second = Item<DoActionViewSelectable>("Second"));
                context = Context(a, b);
                a.With("_startSelectableProvider", Add<SavedStartSelectableProvider>(a.gameObject, ("_defaultSelectable", top)));
                b.With("_startSelectableProvider", Add<PriorityDefaultSavedSelectableProvider>(b.gameObject, ("_selectableQueue", new BaseViewSelectable[] { first, second })));
                b.With("_onBackButton", Action<OpenViewAction>(b.transform, ("_key", "a")));
                bottom.With("_onInteract", Action<OpenViewAction>(bottom.transform, ("_key", "b")));
                // Both ordered connections point down, and hidden is listed first; because hidden
                // is inactive, moving down from top is expected to skip it and land on bottom.
                top.With("_connections", Add<OrderedConnectionsProvider>(top.gameObject, ("_connections", new[]
                {
                    new OrderedConnectionsProvider.DirectionalConnection { Direction = 2, Connection = hidden },
                    new OrderedConnectionsProvider.DirectionalConnection { Direction = 2, Connection = bottom }
                })));
                Link(bottom, up: top);
            });
            hidden.gameObject.SetActive(false);
            first.gameObject.SetActive(false);
            context.EnterContext();
            Frames(2);

            // Top has no up neighbour, so nothing moves and no sound plays.
            Assert.False(Nav(0));
            Assert.True(Selected(top));
            Nav(2);
            Assert.True(Selected(bottom) && !Selected(top));
            Assert.False(Nav(2));
            Tap(INTERACT);
            // First is inactive, so the queue falls through to second.
            Assert.True(Selected(second));
            Tap(BACK);
            // Going back reopens view a with the saved selection, which is bottom rather than the
            // default top.
            Assert.True(Selected(bottom) && !Selected(top));
        }

        [Fact]
        public void SwitchesAndCardsFollowLeftAndRightUpToTheEnds()
        {
            Boot();
            // The switch reads its start state from this scene-state key, so On is shown at first.
            SceneStateManager.Instance.SetValue("SUBTITLES", true);
            GameObject on = null, off = null, left = null, right = null;
            RectTransform cardParent = null;
            Slider slider = null;
            Button back = null;
            BaseViewContext context = null;
            Scene(() =>
            {
                var toggle = Item<ToggleSwitchSelectable>("Switch", ("_toggleObjTrue", on = Ui("On").gameObject), ("_toggleObjFalse", off = Ui("Off").gameObject), ("_sceneStateBoolKey", "SUBTITLES"));
                var indicator = Ui<SliderCurrentSelectionIndicator>("Indicator", null, ("_slider", slider = Ui<Slider>("Slider")), ("_indicationTemplate", Ui("Dot").gameObject),
                    ("_indicationParent", Ui("Dots")), ("_selectionMarker", Ui("Marker").gameObject), ("_leftArrowObj", left = Ui("Left").gameObject), ("_rightArrowObj", right = Ui("Right").gameObject));
                var cards = Item<DisplayCardSelectable>("Cards", ("_cards", new[] { Ui("Card"), Ui("Card") }), ("_cardParent", cardParent = Ui("CardParent")), ("_indicator", indicator));
                // A button with direction 3, which is left, moves the carousel back through the
                // same card selectable.
                Ui<DisplayCardMovementButton>("Back", null, ("_cardSelectable", cards), ("_button", back = Ui<Button>("Button")), ("_direction", 3));
                context = Context(View("main", toggle, cards));
                Link(toggle, down: cards);
            });
            context.EnterContext();
            Frames(2);

            Assert.True(on.activeSelf);
            Nav(3);
            // Pushing left on the switch writes false to the scene state and swaps which of the On
            // and Off objects is shown.
            Assert.False(SceneStateManager.Instance.GetValue<bool>("SUBTITLES") || on.activeSelf || !off.activeSelf);
            Tap(INTERACT);
            Assert.True(SceneStateManager.Instance.GetValue<bool>("SUBTITLES"));
            Nav(2);
            Assert.True(Nav(1));
            // After 0.6 seconds the slide is expected to have finished: the card parent sits at
            // -500, the slider reads card 1, and only the left arrow is shown.
            Run(0.6f);
            Assert.Equal(new Vector2(-500, 0), cardParent.anchoredPosition);
            Assert.Equal(1, slider.value);
            Assert.True(left.activeSelf && !right.activeSelf);
            // At the last card, pushing right again moves nothing and plays no sound.
            Assert.False(Nav(1));
            UnityHost.Click(back.gameObject);
            Run(0.6f);
            Assert.Equal(Vector2.zero, cardParent.anchoredPosition);
        }

        [Fact]
        public void AMissingBundleOpensTheFallbackViewAndAFoundOneItsView()
        {
            Boot();
            UnityHost.SetDataPath(DataPath);
            BasicView prefab = null;
            // The prefab is built inactive and registered as the content of a bundle file at the
            // streaming-assets path.
            UnityHost.Build(() => (prefab = View("loaded", Item<DoActionViewSelectable>("Loaded"))).gameObject.SetActive(false));
            var bundle = Path.Combine(Application.streamingAssetsPath, "StandaloneLinux", "menus");
            Directory.CreateDirectory(Path.GetDirectoryName(bundle));
            // The file is created empty only so that the bundle path exists on disk.
            File.WriteAllText(bundle, "");
            UnityHost.RegisterAssetBundle(bundle, prefab.gameObject);
            AssetBundleView Bundled(string key, string bundleName)
            {
                var container = Ui(key);
                return Add<AssetBundleView>(container.gameObject, ("_key", key), ("_assetBundleName", bundleName), ("_viewAssetName", "loaded"),
                    ("_containerRoot", Ui("Root", container).gameObject), ("_loadedViewParent", container), ("_viewToLoadOnFail", "fallback"));
            }
            AssetBundleView found = null;
            BasicView fallback = null;
            BaseViewContext context = null;
            // The first view names a bundle that is never registered, so entering the context is
            // expected to open "fallback" instead.
            Scene(() => context = Context(Bundled("missing", "absent"), found = Bundled("found", "menus"), fallback = View("fallback")));

            context.EnterContext();
            Assert.True(Shown(fallback));
            context.OpenView("found");
            // Opening "found" puts an instance of the prefab, named "loaded(Clone)", under the
            // container, and its first item is selected.
            var loaded = found.transform.Find("loaded(Clone)");
            Assert.True(Shown(loaded) && Selected(loaded.Find("Root/Loaded")));
            Assert.False(Shown(fallback));
        }
    }
}
