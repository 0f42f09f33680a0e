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
    /// <summary>Menu scenes built in code as a scene holds them, and the keyboard as the menus read it.</summary>
    public abstract class MenuWorld : World
    {
        protected const string INTERACT = "Interact_Keyboard", BACK = "Back_Keyboard", START = "Start_Keyboard";

        protected static RectTransform Ui(string name, Transform parent = null)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            return (RectTransform)go.transform;
        }

        protected static T Ui<T>(string name, Transform parent, params (string, object)[] fields) where T : Component
        {
            T component = null;
            UnityHost.Build(() => component = Add<T>(Ui(name, parent).gameObject, fields));
            return component;
        }

        /// <summary>A context under a menu root: its views are built by the callback into the context root.</summary>
        protected static BaseViewContext Context(System.Func<Transform, BaseView[]> views, params (string, object)[] fields)
        {
            BaseViewContext context = null;
            UnityHost.Build(() =>
            {
                var menu = Ui("Menu");
                var root = Ui("ContextRoot", menu);
                var built = views(root);
                context = Add<BaseViewContext>(menu.gameObject, ("_contextRoot", root.gameObject), ("_views", built), ("_startView", built[0]));
                foreach (var (field, value) in fields)
                {
                    UnityHost.SetField(context, field, value);
                }
            });
            UnityHost.Step();
            return context;
        }

        /// <summary>A BasicView whose root holds the selectables made by the callback; the first is the start selectable.</summary>
        protected static BasicView View(string key, Transform parent, System.Func<Transform, BaseViewSelectable[]> items, BaseAction onBack = null, BaseStartSelectableProvider start = null)
        {
            var view = Ui(key, parent);
            var root = Ui("Root", view);
            var selectables = items(root);
            start ??= selectables.Length > 0 ? Add<StartSelectableProvider>(view.gameObject, ("_startSelectable", selectables[0])) : null;
            return Add<BasicView>(view.gameObject, ("_key", key), ("_root", root.gameObject), ("_startSelectableProvider", start), ("_onBackButton", onBack));
        }

        /// <summary>A selectable whose selection shows a "Highlight" child, with up/down links set later by Link.</summary>
        protected static T Item<T>(string name, Transform parent, params (string, object)[] fields) where T : BaseViewSelectable
        {
            var item = Ui(name, parent);
            var highlight = Ui("Highlight", item).gameObject;
            var effect = Add<GameobjectActiveSelectionEffectProvider>(item.gameObject, ("_selectionObject", highlight));
            return Add<T>(item.gameObject, fields.Prepend(("_selectionEffectProvider", effect)).ToArray());
        }

        protected static void Link(BaseViewSelectable from, BaseViewSelectable up = null, BaseViewSelectable down = null)
            => UnityHost.SetField(from, "_connections", Add<DirectConnectionsProvider>(from.gameObject, ("_upConnection", up), ("_downConnection", down)));

        protected static bool Selected(Component item) => item.transform.Find("Highlight").gameObject.activeSelf;

        protected static void Tap(string button)
        {
            UnityHost.PressButton(button);
            UnityHost.Step();
            UnityHost.ReleaseButton(button);
            Frames(3);
        }

        /// <summary>Pushes the keyboard axes for one frame (0 up, 1 right, 2 down, 3 left), then lets go.</summary>
        protected static void Nav(int direction, int frames = 1)
        {
            UnityHost.SetAxis("Horizontal_Keyboard", direction == 1 ? 1 : direction == 3 ? -1 : 0);
            UnityHost.SetAxis("Vertical_Keyboard", direction == 0 ? 1 : direction == 2 ? -1 : 0);
            Frames(frames);
            UnityHost.SetAxis("Horizontal_Keyboard", 0);
            UnityHost.SetAxis("Vertical_Keyboard", 0);
            Frames(3);
        }

        protected static AudioSource UiSource => BaseSoundManager.Instance.GetOneShotAudioSource(BaseSoundManager.OneShotAudioType.UI);

        protected static ContextSound Sound(string name, float length = 0.02f) => new ContextSound { Clip = UnityHost.MakeAudioClip(name, length) };

        protected static UnityEventAction Log(List<string> log, string entry, Transform parent = null)
        {
            var onAction = new UnityEngine.Events.UnityEvent();
            onAction.AddListener(() => log.Add(entry));
            return Action<UnityEventAction>(parent, ("_onAction", onAction));
        }

        protected static T Action<T>(Transform parent, params (string, object)[] fields) where T : Component => Ui<T>(typeof(T).Name, parent, fields);
    }

    internal static class FieldExtensions
    {
        public static T With<T>(this T component, string field, object value)
        {
            UnityHost.SetField(component, field, value);
            return component;
        }
    }

    public class MenuTests : MenuWorld
    {
        [Fact]
        public void AContextOpensMovesSelectsGoesBackAndCloses()
        {
            Boot();
            DoActionViewSelectable play = null, quit = null;
            var context = Context(root => new BaseView[]
            {
                View("main", root, items =>
                {
                    play = Item<DoActionViewSelectable>("Play", items, ("_onInteract", Action<OpenViewAction>(items, ("_key", "options"))));
                    quit = Item<DoActionViewSelectable>("Quit", items);
                    return new BaseViewSelectable[] { play, quit };
                }),
                View("options", root, items => new BaseViewSelectable[0], onBack: Action<OpenViewAction>(root, ("_key", "main")))
            });
            UnityHost.SetField(context, "_contextSoundPlayer", Add<ContextSoundPlayer>(context.gameObject, ("_selectSound", Sound("select")), ("_moveSelectionSound", Sound("move")), ("_backSound", Sound("back"))));
            Link(play, down: quit);
            UnityHost.SetField(quit, "_connections", Add<OrderedConnectionsProvider>(quit.gameObject, ("_connections", new[] { new OrderedConnectionsProvider.DirectionalConnection { Direction = 0, Connection = play } })));
            UnityHost.SetField(quit, "_onInteract", Action<CloseContextAction>(quit.transform, ("_context", context)));
            var root = context.transform.Find("ContextRoot");
            Assert.False(root.gameObject.activeSelf);

            Ui<EnterContextAction>("Enter", null, ("_context", context)).DoAction();
            Assert.True(root.Find("main/Root").gameObject.activeSelf);
            Assert.True(Selected(play));
            Frames(3);
            Nav(2);
            Assert.True(Selected(quit) && !Selected(play));
            Nav(0);
            Assert.True(Selected(play));
            UnityHost.PressButton(INTERACT);
            UnityHost.Step();
            Assert.True(UiSource.isPlaying);
            UnityHost.ReleaseButton(INTERACT);
            Frames(3);
            Assert.True(root.Find("options/Root").gameObject.activeSelf);
            Assert.False(root.Find("main/Root").gameObject.activeSelf);
            UnityHost.PressButton(BACK);
            UnityHost.Step();
            Assert.True(UiSource.isPlaying);
            UnityHost.ReleaseButton(BACK);
            Frames(3);
            Assert.True(root.Find("main/Root").gameObject.activeSelf);
            Nav(2);
            Tap(INTERACT);
            Assert.False(root.gameObject.activeSelf);
            Assert.False(Selected(quit));
            Assert.Empty(UnityHost.LoggedExceptions);
        }

        [Fact]
        public void ContextsOpenAndCloseInOrderAndAllCloseAtOnce()
        {
            Boot();
            var log = new List<string>();
            var first = Context(root => new BaseView[] { View("main", root, items => new BaseViewSelectable[0]) }, ("_enterContextOnStart", true));
            var second = Context(root => new BaseView[]
            {
                View("main", root, items => new BaseViewSelectable[0]).With("_onViewOpened", Log(log, "view opened", root)).With("_onViewClosed", Log(log, "view closed", root))
            }, ("_onContextEnteredAction", Log(log, "entered action")), ("_onContextExitedAction", Log(log, "exited action")));
            second.OnContextOpened += () => log.Add("opened");
            second.OnContextClosed += () => log.Add("closed");
            Assert.True(first.transform.Find("ContextRoot").gameObject.activeSelf);

            second.EnterContext(() => log.Add("entered callback"));
            second.ExitContext(() => log.Add("exited callback"));
            Assert.Equal(new[] { "entered callback", "view opened", "opened", "entered action", "exited callback", "view closed", "closed", "exited action" }, log);
            second.EnterContext();
            log.Clear();
            Action<ForceCloseAllContexts>(null).DoAction();
            Assert.Equal(new[] { "closed" }, log);
            Assert.False(first.transform.Find("ContextRoot").gameObject.activeSelf || second.transform.Find("ContextRoot").gameObject.activeSelf);
        }

        [Fact]
        public void InputWaitsForTheInteractDelayAndTheContextPauseLock()
        {
            Boot();
            ToggleSelectable toggle = null;
            var context = Context(root => new BaseView[]
            {
                View("main", root, items => new BaseViewSelectable[] { toggle = Item<ToggleSelectable>("Toggle", items, ("_toggleObj", Ui("On", items).gameObject)) })
            }, ("_interactionDelay", 0.1f));
            var on = toggle.transform.parent.Find("On").gameObject;
            context.EnterContext();
            Frames(6);
            Tap(INTERACT);
            Assert.True(on.activeSelf);
            Tap(INTERACT);
            Assert.True(on.activeSelf);
            Frames(6);
            GameManager.GAME.SetPause(true, null, BaseViewContext.PAUSE_LOCK);
            Tap(INTERACT);
            Assert.True(on.activeSelf);
            GameManager.GAME.SetPause(false, null, BaseViewContext.PAUSE_LOCK);
            Tap(INTERACT);
            Assert.False(on.activeSelf);

            context.ExitContext(null);
            context.EnterContext();
            Tap(INTERACT);
            Assert.False(on.activeSelf);
            Frames(6);
            Tap(INTERACT);
            Assert.True(on.activeSelf);
        }

        [Fact]
        public void NavigationStopsAtTheEndsAndSkipsWhatCannotBeSelected()
        {
            Boot();
            DoActionViewSelectable top = null, hidden = null, bottom = null;
            var context = Context(root => new BaseView[]
            {
                View("main", root, items => new BaseViewSelectable[]
                {
                    top = Item<DoActionViewSelectable>("Top", items), hidden = Item<DoActionViewSelectable>("Hidden", items), bottom = Item<DoActionViewSelectable>("Bottom", items)
                })
            });
            UnityHost.SetField(context, "_contextSoundPlayer", Add<ContextSoundPlayer>(context.gameObject, ("_moveSelectionSound", Sound("move"))));
            hidden.gameObject.SetActive(false);
            UnityHost.SetField(top, "_connections", Add<OrderedConnectionsProvider>(top.gameObject, ("_connections", new[]
            {
                new OrderedConnectionsProvider.DirectionalConnection { Direction = 2, Connection = hidden },
                new OrderedConnectionsProvider.DirectionalConnection { Direction = 2, Connection = bottom }
            })));
            Link(bottom, up: top);
            context.EnterContext();
            Frames(3);

            Nav(0);
            Assert.True(Selected(top));
            Assert.False(UiSource.isPlaying);
            Nav(2);
            Assert.True(Selected(bottom) && !Selected(top));
            Nav(2);
            Assert.True(Selected(bottom));
        }

        [Fact]
        public void StartSelectionComesFromTheFirstShownItemOrTheLastOneSelected()
        {
            Boot();
            DoActionViewSelectable a1 = null, a2 = null, b1 = null, b2 = null;
            var context = Context(root =>
            {
                var a = View("a", root, items => new BaseViewSelectable[]
                {
                    a1 = Item<DoActionViewSelectable>("A1", items), a2 = Item<DoActionViewSelectable>("A2", items, ("_onInteract", Action<OpenViewAction>(items, ("_key", "b"))))
                });
                UnityHost.SetField(a, "_startSelectableProvider", Add<SavedStartSelectableProvider>(a.gameObject, ("_defaultSelectable", a1)));
                var b = View("b", root, items => new BaseViewSelectable[]
                {
                    b1 = Item<DoActionViewSelectable>("B1", items), b2 = Item<DoActionViewSelectable>("B2", items)
                }, onBack: Action<OpenViewAction>(root, ("_key", "a")));
                UnityHost.SetField(b, "_startSelectableProvider", Add<PriorityDefaultSavedSelectableProvider>(b.gameObject, ("_selectableQueue", new BaseViewSelectable[] { b1, b2 })));
                return new BaseView[] { a, b };
            });
            Link(a1, down: a2);
            b1.gameObject.SetActive(false);
            context.EnterContext();
            Frames(3);

            Nav(2);
            Tap(INTERACT);
            Assert.True(Selected(b2));
            Tap(BACK);
            Assert.True(Selected(a2) && !Selected(a1));
        }

        [Fact]
        public void AMissingBundleOpensTheFallbackViewAndAFoundOneItsView()
        {
            Boot();
            UnityHost.SetDataPath(DataPath);
            var prefab = new GameObject("LoadedView", typeof(RectTransform));
            prefab.SetActive(false);
            View("loaded", prefab.transform, items => new BaseViewSelectable[] { Item<DoActionViewSelectable>("Loaded", items) });
            var bundle = Path.Combine(Application.streamingAssetsPath, "StandaloneLinux", "menus");
            Directory.CreateDirectory(Path.GetDirectoryName(bundle));
            File.WriteAllText(bundle, "");
            UnityHost.RegisterAssetBundle(bundle, prefab.transform.GetChild(0).gameObject);
            AssetBundleView Bundled(string key, string bundleName, Transform root)
            {
                var container = Ui(key, root);
                return Add<AssetBundleView>(container.gameObject, ("_key", key), ("_assetBundleName", bundleName), ("_viewAssetName", "loaded"),
                    ("_containerRoot", Ui("Container", container).gameObject), ("_loadedViewParent", container), ("_viewToLoadOnFail", "fallback"));
            }
            var context = Context(root => new BaseView[]
            {
                Bundled("missing", "absent", root), Bundled("found", "menus", root), View("fallback", root, items => new BaseViewSelectable[0])
            });

            context.EnterContext();
            Assert.True(context.transform.Find("ContextRoot/fallback/Root").gameObject.activeSelf);
            context.OpenView("found");
            var loaded = context.transform.Find("ContextRoot/found/loaded(Clone)");
            Assert.True(loaded.Find("Root").gameObject.activeSelf);
            Assert.True(Selected(loaded.Find("Root/Loaded")));
            Assert.False(context.transform.Find("ContextRoot/fallback/Root").gameObject.activeSelf);
        }

        [Fact]
        public void SwitchesPointsAndCardsFollowLeftAndRight()
        {
            Boot();
            SceneStateManager.Instance.SetValue("SUBTITLES", true);
            ToggleSwitchSelectable toggle = null;
            PointArraySelectable points = null;
            DisplayCardSelectable cards = null;
            RectTransform[] marks = null;
            var context = Context(root => new BaseView[]
            {
                View("main", root, items =>
                {
                    toggle = Item<ToggleSwitchSelectable>("Switch", items, ("_toggleObjTrue", Ui("On", items).gameObject), ("_toggleObjFalse", Ui("Off", items).gameObject), ("_sceneStateBoolKey", "SUBTITLES"));
                    marks = new[] { Ui("P0", items), Ui("P1", items), Ui("P2", items) };
                    for (var i = 0; i < marks.Length; i++)
                    {
                        marks[i].position = new Vector3(100 * i, 0, 0);
                    }
                    points = Item<PointArraySelectable>("Points", items, ("_points", marks), ("_indicator", Ui("Indicator", items)));
                    var indicator = Ui<SliderCurrentSelectionIndicator>("Indicator", items, ("_slider", Ui<Slider>("Slider", items)), ("_indicationTemplate", Ui("Dot", items).gameObject),
                        ("_indicationParent", Ui("Dots", items)), ("_selectionMarker", Ui("Marker", items).gameObject), ("_leftArrowObj", Ui("Left", items).gameObject), ("_rightArrowObj", Ui("Right", items).gameObject));
                    cards = Item<DisplayCardSelectable>("Cards", items, ("_cards", new[] { Ui("Card0", items), Ui("Card1", items) }), ("_cardParent", Ui("CardParent", items)), ("_indicator", indicator));
                    Ui<DisplayCardMovementButton>("Back", items, ("_cardSelectable", cards), ("_button", Ui<Button>("Button", items)), ("_direction", 3));
                    return new BaseViewSelectable[] { toggle, points, cards };
                })
            });
            Link(toggle, down: points);
            Link(points, up: toggle, down: cards);
            UnityHost.SetField(context, "_contextSoundPlayer", Add<ContextSoundPlayer>(context.gameObject, ("_carouelClick", Sound("click", 0.2f))));
            var items = toggle.transform.parent;
            context.EnterContext();
            Frames(3);

            Assert.True(items.Find("On").gameObject.activeSelf);
            Nav(3);
            Assert.False(SceneStateManager.Instance.GetValue<bool>("SUBTITLES"));
            Assert.True(items.Find("Off").gameObject.activeSelf && !items.Find("On").gameObject.activeSelf);
            Tap(INTERACT);
            Assert.True(SceneStateManager.Instance.GetValue<bool>("SUBTITLES"));

            Nav(2);
            for (var i = 0; i < 3; i++)
            {
                Frames(6);
                Nav(1);
            }
            Assert.Equal(marks[2].position, items.Find("Indicator").position);

            Nav(2);
            Nav(1);
            Assert.True(UiSource.isPlaying);
            Run(0.6f);
            Assert.Equal(new Vector2(-500, 0), items.Find("CardParent").GetComponent<RectTransform>().anchoredPosition);
            Assert.Equal(1, items.Find("Slider").GetComponent<Slider>().value);
            Assert.True(items.Find("Left").gameObject.activeSelf && !items.Find("Right").gameObject.activeSelf);
            Nav(1);
            UnityHost.Click(items.Find("Button").gameObject);
            Run(0.6f);
            Assert.Equal(Vector2.zero, items.Find("CardParent").GetComponent<RectTransform>().anchoredPosition);
        }
    }
}
