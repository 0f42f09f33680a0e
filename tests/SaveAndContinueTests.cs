/*
 * Checks the save file under the world's data path. Tests either seed the file with WriteSave
 * before Boot or let save actions write it. They then compare the file's text, or what a Restart
 * reads back into GameManager and the scene state. Each entry in the file is a key, a marker, a
 * JSON body and a closing marker. Continuing is checked by the pause, transition and scene list it
 * produces over time.
 */
using System.IO;
using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.MVC;
using Norvonor.LPEngine.SceneState;
using UnityEngine;
using Xunit;

namespace Norvonor.LPEngine.Tests
{
    public class SaveAndContinueTests : World
    {
        /// <summary>
        /// This is the scene-state bool the tests read to tell whether a continue is on offer.
        /// </summary>
        private const string CONTINUE_FLAG = "SHOW_CONTINUE_GAME_BUTTON";

        /// <summary>A second world on the same save folder: what a new start of the game finds.</summary>
        private string SaveFile => Path.Combine(DataPath, "save0", "GAME_save.wobj");

        private void WriteSave(string text)
        {
            // A fresh data path may lack the save0 folder, so it is created before writing.
            Directory.CreateDirectory(Path.GetDirectoryName(SaveFile));
            File.WriteAllText(SaveFile, text);
        }

        private static bool ContinueFlag => SceneStateManager.Instance.GetValue<bool>(CONTINUE_FLAG);

        [Fact]
        public void ProgressSavedInALevelIsRestoredByANewRunAndContinueLoadsItsChapter()
        {
            Boot();
            // Loading the registered scene spawns one object that holds both save actions, with
            // glowbones position index 3.
            UnityHost.RegisterScene("Entrance_CheckIn", () => Spawn("Savers", go =>
            {
                go.AddComponent<SaveCurrentLevelAction>();
                Add<SaveGlowbonesPositionAction>(go, ("_positionIndex", 3));
            }));
            GameManager.SCENE.LoadSubScenes(new[] { "Entrance_CheckIn" });
            Frames(2);
            Object.FindObjectOfType<SaveCurrentLevelAction>().DoAction();
            Object.FindObjectOfType<SaveGlowbonesPositionAction>().DoAction();
            // Saving in Entrance_CheckIn is expected to write LevelSave 2 together with the
            // glowbones index 3, as one main entry.
            Assert.Equal("MAIN_SAVE_KEY⎗{\"LevelSave\":2,\"GlowBonesPosition\":3}⎘", File.ReadAllText(SaveFile));

            // Restart boots again on the same folder, so the values come back from disk. The
            // glowbones value reads as the string "3", and the continue flag is set.
            Restart();
            Assert.Equal("3", GameManager.GAME.LoadValue("glowbones_setup"));
            Assert.True(ContinueFlag);
            var (theme, wind) = NewGameTitleQuitTests.PlayLevel("Highway");

            SceneLoadingTests.Action<ContinueGameAction>().DoAction();
            // Continuing takes effect right away: the game pauses under the view-context lock and
            // a transition starts.
            Assert.True(GameManager.PAUSE.IsPaused(BaseViewContext.PAUSE_LOCK));
            Assert.True(GameManager.TransitionManager.IsInTransition);
            Run(0.6f);
            // Unity's == reports destroyed objects as null. Both level objects must be gone within
            // the first 0.6 seconds.
            Assert.True(theme == null);
            Assert.True(wind == null);
            Run(0.6f);

            Assert.False(GameManager.PAUSE.IsPaused());
            // By 1.2 seconds the pause is lifted and the saved chapter's scenes sit beside Boot.
            // The scene state holds no door_open but does hold glowbones_setup as int 3.
            Assert.Equal(new[] { "Boot", "Entrance_BASE_LEVEL", "Entrance_CheckIn" }, SceneLoadingTests.Loaded());
            Assert.False(SceneStateManager.Instance.HasValue<bool>("door_open"));
            Assert.Equal(3, SceneStateManager.Instance.GetValue<int>("glowbones_setup"));
        }

        [Fact]
        public void ASaveReadBackKeepsTheEntriesItDoesNotKnow()
        {
            // An entry with an unknown key comes before the main one.
            WriteSave("OTHER⎗kept as written⎘MAIN_SAVE_KEY⎗{\"LevelSave\":1,\"GlowBonesPosition\":2}⎘");
            Boot();
            Assert.Equal("2", GameManager.GAME.LoadValue("glowbones_setup"));
            Assert.True(ContinueFlag);

            SceneLoadingTests.Action<SaveGlowbonesPositionAction>(("_positionIndex", 4)).DoAction();

            // Rewriting puts the main entry first and keeps the unknown entry's text after it
            // unchanged.
            Assert.Equal("MAIN_SAVE_KEY⎗{\"LevelSave\":1,\"GlowBonesPosition\":4}⎘OTHER⎗kept as written⎘", File.ReadAllText(SaveFile));

            GameManager.SAVE.StoreSaveData("OTHER", new GameManager.GameSave { LevelSave = 5 }, "GAME");
            GameManager.SAVE.StoreSaveData("KEPT", new GameManager.GameSave { LevelSave = 6 }, "EXTRA");
            GameManager.SAVE.Save();
            Restart();
            // Only NEW is stored after this restart. Yet both earlier entries, in two groups,
            // still restore below, so a save keeps what it read from disk.
            GameManager.SAVE.StoreSaveData("NEW", new GameManager.GameSave(), "EXTRA");
            GameManager.SAVE.Save();
            Restart();
            Assert.Equal(5, GameManager.SAVE.RestoreSaveData<GameManager.GameSave>("OTHER", "GAME").LevelSave);
            Assert.Equal(6, GameManager.SAVE.RestoreSaveData<GameManager.GameSave>("KEPT", "EXTRA").LevelSave);
        }

        [Fact]
        public void AnUnreadableSaveGivesTheDefaultsAndNothingToContinue()
        {
            // The JSON is cut short, and the trailing text has no markers.
            WriteSave("MAIN_SAVE_KEY⎗{\"LevelSave\":⎘no split here");
            Boot();

            SceneLoadingTests.Action<ContinueGameAction>().DoAction();

            // Such a file gives defaults: glowbones "1", no continue flag, and a continue action
            // that neither pauses nor starts a transition.
            Assert.Equal("1", GameManager.GAME.LoadValue("glowbones_setup"));
            Assert.False(ContinueFlag);
            Assert.False(GameManager.PAUSE.IsPaused());
            Assert.False(GameManager.TransitionManager.IsInTransition);
        }

        [Fact]
        public void ALevelPastTheChapterListContinuesTheLastChapter()
        {
            // LevelSave 9 is expected to load the same scenes that LevelSave 2 continued to above.
            WriteSave("MAIN_SAVE_KEY⎗{\"LevelSave\":9}⎘");
            Boot();
            SceneLoadingTests.Scenes("Entrance_BASE_LEVEL", "Entrance_CheckIn");

            GameManager.GAME.ContinueGame();
            // 1.2 seconds covers both 0.6-second phases seen in the first test.
            Run(1.2f);

            Assert.Equal(new[] { "Boot", "Entrance_BASE_LEVEL", "Entrance_CheckIn" }, SceneLoadingTests.Loaded());
        }

        [Fact]
        public void ALevelOutsideTheSceneListSavesNothingToContinue()
        {
            WriteSave("MAIN_SAVE_KEY⎗{\"LevelSave\":1}⎘");
            Boot();

            // With only Boot loaded, saving the current level writes -1 and clears the continue
            // flag.
            SceneLoadingTests.Action<SaveCurrentLevelAction>().DoAction();

            Assert.False(ContinueFlag);
            Assert.Contains("\"LevelSave\":-1", File.ReadAllText(SaveFile));
        }

        [Fact]
        public void ClearResetsTheSaveAndRefreshHandsItOn()
        {
            WriteSave("MAIN_SAVE_KEY⎗{\"LevelSave\":2,\"GlowBonesPosition\":3}⎘");
            Boot();

            SceneLoadingTests.Action<ClearGameSaveAction>().DoAction();
            SceneLoadingTests.Action<RefreshLoadAction>().DoAction();

            // Clear resets the file to LevelSave -1 and GlowBonesPosition 1. Refresh makes the
            // running game read those values back.
            Assert.Equal("MAIN_SAVE_KEY⎗{\"LevelSave\":-1,\"GlowBonesPosition\":1}⎘", File.ReadAllText(SaveFile));
            Assert.Equal("1", GameManager.GAME.LoadValue("glowbones_setup"));
            Assert.False(ContinueFlag);
        }

        [Fact]
        public void DoSaveGameWritesWhatWasStoredSinceTheLastSave()
        {
            Boot();
            // StoreSaveData alone leaves the file unwritten. Only DoSaveGame writes it, and
            // Restart then finds 5.
            GameManager.SAVE.StoreSaveData("MAIN_SAVE_KEY", new GameManager.GameSave { GlowBonesPosition = 5 }, "GAME");
            Assert.False(File.Exists(SaveFile));

            SceneLoadingTests.Action<DoSaveGameAction>().DoAction();

            Restart();
            Assert.Equal("5", GameManager.GAME.LoadValue("glowbones_setup"));
        }
    }
}
