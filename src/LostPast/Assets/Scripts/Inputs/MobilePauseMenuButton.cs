/*
 * Every frame, shows the mobile pause button's root object, or hides it while the pause menu is
 * suppressed or a scene transition is in progress.
 */
using Norvonor.LPEngine.UI;
using UnityEngine;

namespace Norvonor.LPEngine.Inputs
{
    public class MobilePauseMenuButton : MonoBehaviour
    {
        [SerializeField] private GameObject _pauseMenuButtonRoot;

        private void Update()
        {
            DoUpdate();
        }

        public void DoUpdate()
        {
            if (PauseMenuController.SUPPRESS_PAUSE_MENU || GameManager.TransitionManager.IsInTransition)
            {
                _pauseMenuButtonRoot.SetActive(false);
                return;
            }

            _pauseMenuButtonRoot.SetActive(true);
        }
    }
}
