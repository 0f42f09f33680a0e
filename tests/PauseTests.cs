/*
 * Tests the pause lock rules reached through GameManager.PAUSE: keyed locks, the master lock taken
 * with no key, the OnPauseUpdated event, the interaction prompt hidden while paused, and
 * PauseStateDebug's record of senders. Each test boots the world and calls SetPause in a fixed
 * order, checking IsPaused and the lock count between steps.
 */
using System.Collections.Generic;
using Norvonor.LPEngine.Actions;
using UnityEngine;
using Xunit;

namespace Norvonor.LPEngine.Tests
{
    public class PauseTests : World
    {
        private static PauseManager Pause => GameManager.PAUSE;

        [Fact]
        public void ThePauseHoldsWhileAnyLockDoesAndHidesThePrompt()
        {
            Boot();
            var debug = Spawn("PauseStateDebug", go => go.AddComponent<PauseStateDebug>()).GetComponent<PauseStateDebug>();
            // The interaction UI's root, which is expected to be hidden while any lock holds.
            var prompt = (GameObject)Get(GameManager.INTERACTION_UI, "_interactionUiRoot");
            var updates = new List<(bool, object)>();
            GameManager.OnPauseUpdated += (paused, sender) => updates.Add((paused, sender));
            var pause = SceneLoadingTests.Action<SetPausedStateAction>(("_pauseState", true));
            var resume = SceneLoadingTests.Action<SetPausedStateAction>(("_pauseState", false));
            var dialog = new GameObject("Dialog");

            // The action's pause and the dialog's keyed pause overlap. Resuming through the action
            // does not unpause, because the dialog lock still holds. Only releasing the dialog key
            // unpauses.
            pause.DoAction();
            GameManager.GAME.SetPause(true, dialog, "dialogManager");
            Assert.False(prompt.activeSelf);
            resume.DoAction();
            Assert.True(Pause.IsPaused());
            Assert.False(prompt.activeSelf);
            GameManager.GAME.SetPause(false, dialog, "dialogManager");

            Assert.False(Pause.IsPaused());
            Assert.True(prompt.activeSelf);
            // Every SetPause call raises the event with its sender, including the resume that
            // leaves the game paused. The debug component keeps the senders' object names in the
            // same order.
            Assert.Equal(new (bool, object)[] { (true, pause.gameObject), (true, dialog), (true, resume.gameObject), (false, dialog) }, updates);
            Assert.Equal(new List<string> { "SetPausedStateAction", "Dialog", "SetPausedStateAction", "Dialog" }, Get(debug, "_pauseSenders"));
            Assert.False((bool)Get(debug, "_isPaused"));
        }

        [Fact]
        public void AKeyedLockIsReleasedByItsOwnKeyOnlyAndOnce()
        {
            Boot();

            // Taking the dialog key twice counts as one lock, and releasing an unknown key changes
            // nothing, so two locks remain. Each key is released only by itself.
            Pause.SetPause(true, "dialog");
            Pause.SetPause(true, "dialog");
            Pause.SetPause(true, "menu");
            Pause.SetPause(false, "other");
            Assert.Equal(2, Pause.PauseLockCount());
            Pause.SetPause(false, "menu");

            Assert.True(Pause.IsPaused("dialog"));
            Assert.False(Pause.IsPaused("menu"));
            Pause.SetPause(false, "dialog");
            Assert.False(Pause.IsPaused());
        }

        [Fact]
        public void TheMasterLockStandsApartFromTheKeyedLocksUntilForceUnpause()
        {
            Boot();

            // The master lock, taken with no key, is not counted among the keyed locks and does
            // not answer IsPaused for an empty key. Releasing either kind of lock leaves the game
            // paused while the other still holds.
            Pause.SetPause(true);
            Assert.Equal(0, Pause.PauseLockCount());
            Assert.False(Pause.IsPaused(""));
            Pause.SetPause(true, "menu");
            Pause.SetPause(false);
            Assert.True(Pause.IsPaused());
            Pause.SetPause(true);
            Pause.SetPause(false, "menu");
            Assert.True(Pause.IsPaused());
            Pause.SetPause(true, "menu");

            // Expected to drop the master lock and every keyed lock at once.
            Pause.ForceUnpause();

            Assert.False(Pause.IsPaused());
            Assert.Equal(0, Pause.PauseLockCount());
        }
    }
}
