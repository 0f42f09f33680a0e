/*
 * Tests the pause menu controller. START and the open and toggle actions open and close the pause
 * context and pause the game under the menu's lock. A PauseMenuSuppression object or a running
 * transition keeps the menu shut. PauseMenu builds the controller inside Scene and returns its
 * context, so Open can check it.
 */
using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Inputs;
using Norvonor.LPEngine.MVC;
using Norvonor.LPEngine.Transitions;
using Norvonor.LPEngine.UI;
using Xunit;

namespace Norvonor.LPEngine.Tests
{
    public class PauseMenuTests : MenuWorld
    {
        private static BaseViewContext PauseMenu()
        {
            BaseViewContext pause = null;
            // The controller's pause context holds a single empty view.
            Scene(() => Ui<PauseMenuController>("PauseMenu", null, ("_pauseContext", pause = Context(View("pause")))));
            return pause;
        }

        [Fact]
        public void TheStartButtonAndTheActionsOpenAndCloseThePauseMenuAndPauseTheGame()
        {
            Boot();
            var pause = PauseMenu();

            Tap(START);
            Assert.True(Open(pause));
            Assert.True(GameManager.PAUSE.IsPaused(PauseMenuController.PAUSE_MENU_PAUSE_LOCK));
            Tap(START);
            Assert.False(Open(pause) || GameManager.PAUSE.IsPaused());
            // Opening twice leaves the menu open, not toggled shut. The toggle action then closes
            // it and unpauses the game.
            Action<OpenPauseMenuAction>(null).DoAction();
            Action<OpenPauseMenuAction>(null).DoAction();
            Assert.True(Open(pause) && GameManager.PAUSE.IsPaused());
            Action<TogglePauseMenuAction>(null).DoAction();
            Assert.False(Open(pause) || GameManager.PAUSE.IsPaused());
        }

        [Fact]
        public void ThePauseMenuStaysShutWhileSuppressedOrInATransition()
        {
            Boot();
            var pause = PauseMenu();
            var suppression = Ui<PauseMenuSuppression>("NoPause");
            var touchPause = Ui("TouchPause").gameObject;
            Ui<MobilePauseMenuButton>("TouchPauseButton", null, ("_pauseMenuButtonRoot", touchPause));

            Tap(START);
            Assert.False(Open(pause) || touchPause.activeSelf);
            suppression.gameObject.SetActive(false);
            // A 1 s fade with the second argument set to true. START is ignored while it runs.
            // After 2.5 s the touch pause button is shown and START opens the menu.
            GameManager.TransitionManager.RunTransition(Action<FadeTransitionArgs>(null, ("_duration", 1f)), true);
            Tap(START);
            Assert.False(Open(pause) || touchPause.activeSelf);
            Run(2.5f);
            Assert.True(touchPause.activeSelf);
            Tap(START);
            Assert.True(Open(pause));
        }
    }
}
