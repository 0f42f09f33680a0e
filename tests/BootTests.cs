/*
 * Covers GameManager start-up from the boot scene. It checks the services the manager brings up,
 * the one-time initialization event, the audio fade-in and log file, the rejection of a second
 * manager, the read-once chapter-select flag, and LoadValue before any save is loaded.
 */
using System.IO;
using System.Linq;
using Norvonor.LPEngine.Example;
using Norvonor.LPEngine.SceneState;
using UnityEngine;
using Xunit;

namespace Norvonor.LPEngine.Tests
{
    public class BootTests : World
    {
        [Fact]
        public void BootSceneInitializesTheGame()
        {
            var fired = 0;
            BootScene.Register();
            UnityEngine.SceneManagement.SceneManager.LoadScene(BootScene.SCENE_NAME);
            UnityHost.Step();
            // The handler is subscribed after the first step yet still fires exactly once during
            // the next 0.5 s, so initialization finishes after the scene has loaded.
            GameManager.OnGameManagerInitialized += () => fired++;
            Run(0.5f);

            Assert.NotNull(GameManager.GAME);
            Assert.True(GameManager.IS_INITIALIZED);
            Assert.Equal(1, fired);
            Assert.NotNull(GameManager.SAVE);
            Assert.NotNull(SceneStateManager.Instance);
            Assert.False(SceneStateManager.Instance.GetValue<bool>("SHOW_CONTINUE_GAME_BUTTON"));
            Assert.NotNull(Options.OptionsManager.Instance);
            Assert.NotNull(Inputs.InputManagerHub.OnInputStyleUpdated);
            Assert.NotNull(Sounds.BaseSoundManager.Instance.GetOneShotAudioSource(Sounds.BaseSoundManager.OneShotAudioType.UI));
            // Half a second in, the master volume is partway up, and by 1.1 s it has reached 1.
            Assert.InRange(AudioListener.volume, 0.3f, 0.7f);
            Run(0.6f);
            Assert.Equal(1f, AudioListener.volume);
            Assert.Contains("NEW LOG", File.ReadAllText(Path.Combine(DataPath, "logs", "wobj_log.txt")));
            Assert.Empty(UnityHost.LoggedExceptions);
        }

        [Fact]
        public void ASecondGameManagerDestroysItself()
        {
            var game = Boot();
            var second = new GameObject("SecondGameManager").AddComponent<GameManager>();
            // The duplicate deactivates itself as soon as it is added and is gone after one step.
            // Unity's == reports a destroyed object as null.
            Assert.False(second.gameObject.activeSelf);
            UnityHost.Step();
            Assert.True(second == null);
            Assert.Same(game, GameManager.GAME);
        }

        [Fact]
        public void ComingFromChapterSelectIsReadOnce()
        {
            Boot();
            GameManager.SetComingFromChapterSelect();
            Assert.True(GameManager.IsComingFromChapterSelect());
            Assert.False(GameManager.IsComingFromChapterSelect());
        }

        [Fact]
        public void LoadValueBeforeAnyLoadAnswersTheDefaultSave()
        {
            BootScene.Register();
            UnityEngine.SceneManagement.SceneManager.LoadScene(BootScene.SCENE_NAME);
            UnityHost.Step();
            // One step after loading the manager exists but is not initialized. LoadValue already
            // answers from default data, returning a set value for a known key and an empty string
            // for an unknown one.
            Assert.False(GameManager.IS_INITIALIZED);
            Assert.Equal("1", GameManager.GAME.LoadValue("glowbones_setup"));
            Assert.Equal("", GameManager.GAME.LoadValue("unknown"));
        }
    }
}
