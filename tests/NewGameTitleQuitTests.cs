/*
 * Checks the three actions that leave a running level: starting a new game, returning to the title
 * screen and quitting. Each test boots the world, usually sets a level under way with PlayLevel,
 * and runs the action with a fade built by Fade. It then steps simulated time with Run. Before and
 * after the fade's 0.5 s, it checks the pause lock, the scene state, the level's audio objects and
 * the list of loaded scenes.
 */
using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.MVC;
using Norvonor.LPEngine.SceneState;
using Norvonor.LPEngine.Sounds;
using Norvonor.LPEngine.Transitions;
using UnityEngine;
using Xunit;

namespace Norvonor.LPEngine.Tests
{
    public class NewGameTitleQuitTests : World
    {
        /// <summary>
        /// Builds fade transition args on a fresh object, with their _duration field set to the
        /// given seconds. Each action under test takes one of these as its transition.
        /// </summary>
        private static FadeTransitionArgs Fade(float seconds) => Add<FadeTransitionArgs>(Spawn("Fade", _ => { }), ("_duration", seconds));

        /// <summary>
        /// True while the view context's pause lock is held. The tests use it to see that an action
        /// pauses the game under that lock while its fade runs.
        /// </summary>
        private static bool ContextLocked => GameManager.PAUSE.IsPaused(BaseViewContext.PAUSE_LOCK);

        /// <summary>A level under way: its scene loaded, music and ambience playing, some scene state set.</summary>
        internal static (GameObject music, GameObject ambience) PlayLevel(string level)
        {
            // Sets up the named scenes through SceneLoadingTests, then loads the level as a
            // subscene. The two frames let the level settle before its audio starts.
            SceneLoadingTests.Scenes(level, "Highway", "Entrance_BASE_LEVEL", "Entrance_CheckIn");
            GameManager.SCENE.LoadSubScenes(new[] { level });
            Frames(2);
            // A 60-second clip keyed "theme", so the music is still playing when the actions run.
            // The tests later expect this object and the ambience object to be gone.
            var music = Spawn("Theme", go => Add<MusicObject>(go, ("_key", "theme"), ("_clip", UnityHost.MakeAudioClip("theme", 60f))));
            GameManager.MUSIC.PlayMusic("theme");
            var ambience = Spawn("Wind", go => go.AddComponent<AmbientAudioObject>().gameObject.AddComponent<AudioSource>());
            // A scene-state value that StartGameAction is expected to clear.
            SceneStateManager.Instance.SetValue("door_open", true);
            return (music, ambience);
        }

        [Fact]
        public void StartGameFadesOutUnderThePauseLockAndLoadsTheFirstLevelAfresh()
        {
            Boot();
            var (music, ambience) = PlayLevel("Highway");

            SceneLoadingTests.Action<StartGameAction>(("_args", Fade(0.5f))).DoAction();
            // The lock is taken at once, before any time has passed.
            Assert.True(ContextLocked);
            // 0.55 s is just past the 0.5 s fade. By then the pause is released and the scene
            // state is cleared, but the music object still exists. After another 0.55 s the
            // level's audio is gone, and only the boot scene and the first level's scenes remain
            // loaded.
            Run(0.55f);
            Assert.False(GameManager.PAUSE.IsPaused());
            Assert.False(SceneStateManager.Instance.HasValue<bool>("door_open"));
            Assert.True(music != null);
            Run(0.55f);

            Assert.True(music == null);
            Assert.True(ambience == null);
            Assert.True(GameManager.IsComingFromChapterSelect());
            Assert.Equal(new[] { "Boot", "Entrance_BASE_LEVEL", "Entrance_CheckIn" }, SceneLoadingTests.Loaded());
        }

        [Fact]
        public void ReturnToTitleClosesItsMenuThenUnpausesAndLoadsTheTitleScene()
        {
            Boot();
            var (music, _) = PlayLevel("Entrance_CheckIn");
            var menu = Spawn("PauseMenu", _ => { });
            var root = Spawn("Root", _ => { }, menu.transform);
            var view = Add<BasicView>(Spawn("Main", _ => { }, root.transform), ("_key", "main"));
            UnityHost.SetField(view, "_root", view.gameObject);
            var context = Add<BaseViewContext>(menu, ("_contextRoot", root), ("_views", new BaseView[] { view }), ("_startView", view));
            Frames(1);
            context.EnterContext();
            var pauses = new System.Collections.Generic.List<bool>();
            // Records each pause change in order, so the test can check that the game paused
            // exactly once and then unpaused once.
            GameManager.OnPauseUpdated += (paused, _) => pauses.Add(paused);

            SceneLoadingTests.Action<ReturnToTitleScreenAction>(("_args", Fade(0.5f)), ("_context", context)).DoAction();
            // At 0.4 s, inside the 0.5 s fade, the menu root is still shown and the lock is held.
            // At 0.6 s the menu has closed and the game is unpaused.
            Run(0.4f);
            Assert.True(root.activeSelf);
            Assert.True(ContextLocked);
            Run(0.2f);
            Assert.False(root.activeSelf);
            Assert.False(GameManager.PAUSE.IsPaused());
            Run(0.5f);

            Assert.Equal(new[] { true, false }, pauses);
            Assert.True(music == null);
            Assert.Equal(new[] { "Boot", "Highway" }, SceneLoadingTests.Loaded());
        }

        [Fact]
        public void QuitFadesOutUnderThePauseLockThenEndsThePlayerLoop()
        {
            Boot();
            var quit = SceneLoadingTests.Action<QuitGameAction>(("_transitionArgs", Fade(0.5f)));
            // Taken before the action, so the elapsed time can be measured once the player loop
            // ends.
            var started = Time.time;

            quit.DoAction();
            Assert.True(ContextLocked);
            // Run is asked for 5 s, but the elapsed time is expected to be only 0.5 to 0.6 s. The
            // quit is requested once the fade finishes, and that ends the run.
            Run(5f);

            Assert.True(UnityHost.QuitRequested);
            Assert.InRange(Time.time - started, 0.5f, 0.6f);
        }
    }
}
