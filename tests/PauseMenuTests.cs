using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.MVC;
using Norvonor.LPEngine.Transitions;
using Norvonor.LPEngine.UI;
using UnityEngine;
using Xunit;

namespace Norvonor.LPEngine.Tests
{
    public class PauseMenuTests : MenuWorld
    {
        private static bool Open(BaseViewContext pause) => pause.transform.Find("ContextRoot").gameObject.activeSelf;

        private static BaseViewContext PauseMenu()
        {
            var pause = Context(root => new BaseView[] { View("pause", root, items => new BaseViewSelectable[0]) });
            UnityHost.Build(() => Ui<PauseMenuController>("PauseMenu", null, ("_pauseContext", pause)));
            return pause;
        }

        [Fact]
        public void TheStartButtonOpensAndClosesThePauseMenuAndPausesTheGame()
        {
            Boot();
            var pause = PauseMenu();

            Tap(START);
            Assert.True(Open(pause));
            Assert.True(GameManager.PAUSE.IsPaused(PauseMenuController.PAUSE_MENU_PAUSE_LOCK));
            Tap(START);
            Assert.False(Open(pause));
            Assert.False(GameManager.PAUSE.IsPaused());
            Action<OpenPauseMenuAction>(null).DoAction();
            Action<OpenPauseMenuAction>(null).DoAction();
            Assert.True(Open(pause));
            Action<TogglePauseMenuAction>(null).DoAction();
            Assert.False(Open(pause) || GameManager.PAUSE.IsPaused());
        }

        [Fact]
        public void ThePauseMenuStaysShutWhileSuppressedOrInATransition()
        {
            Boot();
            var pause = PauseMenu();
            var suppression = Ui<PauseMenuSuppression>("NoPause", null);

            Tap(START);
            Assert.False(Open(pause));
            suppression.gameObject.SetActive(false);
            GameManager.TransitionManager.RunTransition(Action<FadeTransitionArgs>(null, ("_duration", 1f)), true);
            Tap(START);
            Assert.False(Open(pause));
            Run(2.5f);
            Tap(START);
            Assert.True(Open(pause));
        }
    }
}
