using System.Linq;
using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Transitions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Types = Norvonor.LPEngine.Transitions.TransitionManager.TransitionTypes;

namespace Norvonor.LPEngine.Tests
{
    public class TransitionTests : HeldWorld
    {
        private static GameObject Root => (GameObject)Get(GameManager.TransitionManager, "_transtionRoot");

        [Fact]
        public void DoTransitionActionFadesOutAndInWithItsActionsAndPause()
        {
            Boot();
            var sign = new GameObject("Sign");
            // One args object serves both directions.
            var fadeArgs = Make<FadeTransitionArgs>(("_duration", 0.5f), ("PausePlayer", true));
            BaseAction Toggle(bool state) => Make<SetGameObjectActiveStateAction>(("_overrideGameObject", sign), ("_setToActiveState", state));
            var fadeOut = Make<DoTransitionAction>(("_transitionType", Types.Fade), ("_isTransitionOut", true), ("_baseTransitionArgs", (BaseTransitionArgs)fadeArgs),
                ("_onTransitionBegin", new[] { Toggle(false) }), ("_onTransitionEnd", new[] { Toggle(true) }));
            var fadeIn = Make<DoTransitionAction>(("_transitionType", Types.Fade), ("_baseTransitionArgs", (BaseTransitionArgs)fadeArgs));
            var fade = GameManager.TransitionManager.GetComponentInChildren<FadeTransition>();
            var image = (Image)Get(fade, "_image");

            fadeOut.DoAction();
            Assert.True(GameManager.TransitionManager.IsInTransition);
            // Pause and the begin actions take effect at once, before any frame runs.
            Assert.True(GameManager.PAUSE.IsPaused());
            Assert.False(sign.activeSelf);
            Run(0.25f);
            // At 0.25 s of a 0.5 s fade the alpha should be near half.
            Assert.InRange(image.color.a, 0.4f, 0.6f);
            Run(0.3f);
            Assert.Equal(1f, image.color.a);
            // After fading out the image stays on, covering the screen; the end actions run and
            // the pause lifts.
            Assert.True(image.gameObject.activeInHierarchy);
            Assert.True(sign.activeSelf);
            Assert.False(GameManager.PAUSE.IsPaused());
            Assert.False(GameManager.TransitionManager.IsInTransition);

            fadeIn.DoAction();
            Run(0.6f);
            Assert.Equal(0f, image.color.a);
            Assert.False(image.gameObject.activeSelf);
            // Fading in leaves both the image and the transition root off.
            Assert.False(Root.activeSelf);
        }

        [Theory]
        [InlineData(Types.Cut)]
        [InlineData(Types.Hotdog)]
        [InlineData(Types.Cutout)]
        public void EachTransitionCoversOverItsTimeAndRevealsAgain(Types type)
        {
            Boot();
            var camera = PlayerRig.Build(Vector3.zero).Camera.Camera.transform;
            var focus = new GameObject("Focus").transform;
            // The focus sits 3 units right of the camera's view line, so the cutout should end
            // shifted to positive x.
            focus.position = camera.position + camera.forward * 10f + camera.right * 3f;
            BaseTransitionArgs args = type switch
            {
                Types.Cut => Make<CutTransitionArgs>(("CutDuration", 0.5f)),
                Types.Hotdog => Make<HotdogTransitionArgs>(("_duration", 0.5f)),
                _ => Make<CutoutTransitionWithObjectFocusArgs>(("_duration", 0.5f), ("MaxSize", 100f), ("_focus", focus))
            };
            var visual = GameManager.TransitionManager.GetComponentsInChildren<BaseTransition>().First(t => t.GetTransitionType() == type).transform.Find("Visual").gameObject;
            var panel = visual.GetComponentInChildren<Image>(true).rectTransform;
            var finished = 0;

            GameManager.TransitionManager.RunTransition(args, true, null, null, () => finished++);
            Run(0.25f);
            Assert.True(visual.activeInHierarchy);
            var halfway = (panel.anchoredPosition, panel.sizeDelta);
            Run(0.3f);
            Assert.Equal(1, finished);
            Assert.True(visual.activeInHierarchy && Root.activeSelf);
            // A cut does not animate, so only the other types must differ between halfway and the
            // end.
            Assert.True(type == Types.Cut || halfway != (panel.anchoredPosition, panel.sizeDelta));
            if (type == Types.Cutout)
            {
                Assert.True(panel.anchoredPosition.x > 5f && Mathf.Abs(panel.anchoredPosition.y) < 0.01f);
            }

            var revealed = GameManager.TransitionManager.RunTransition(args, false);
            Run(0.25f);
            // The visual stays up until the reveal finishes.
            Assert.True(visual.activeSelf && !revealed.IsFulfilled());
            Run(0.3f);
            Assert.True(revealed.IsFulfilled());
            Assert.False(visual.activeSelf || Root.activeSelf);
        }

        [Fact]
        public void AnUnknownTypeFallsBackToInstantAndALaterRunClearsTheEarlier()
        {
            Boot();
            var done = 0;
            // An unknown type falls back to an instant cover, done after one step.
            GameManager.TransitionManager.RunTransition(Types.None, null, true, null, null, () => done++);
            UnityHost.Step();
            Assert.Equal(1, done);
            Assert.True(Root.activeSelf);

            var hotdog = GameManager.TransitionManager.GetComponentInChildren<HotdogTransition>().transform.Find("Visual").gameObject;
            var covered = GameManager.TransitionManager.RunTransition(Make<HotdogTransitionArgs>(("_duration", 1f), ("PausePlayer", true)), true);
            Run(0.3f);
            Assert.True(hotdog.activeSelf && GameManager.PAUSE.IsPaused());
            GameManager.TransitionManager.RunTransition(Types.None, null, false, null, null, () => done++);
            // A new run stops the running hotdog at once: its visual goes off and the pause lifts.
            Assert.False(hotdog.activeSelf || GameManager.PAUSE.IsPaused());
            Assert.True(covered.IsFulfilled());
            var heard = 0;
            // The stopped promise is already fulfilled, so each handler runs as soon as it is
            // added, and OnComplete chains: 1 + 10 = 11.
            covered.OnComplete(() => heard++).OnComplete(() => heard += 10);
            Assert.Equal(11, heard);
            UnityHost.Step();
            Assert.Equal(2, done);
            Assert.False(Root.activeSelf);
            Run(1f);
            // The stopped transition must not come back later.
            Assert.False(hotdog.activeSelf);
        }
    }
}
