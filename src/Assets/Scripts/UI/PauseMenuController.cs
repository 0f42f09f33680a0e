/*
 * Opens and closes a pause view context from the start button and ties the game's pause state to
 * that context's open and close events. A lock flag blocks further presses while the context is
 * still entering. The static suppression flag or an active transition can block the button
 * entirely.
 */
using UnityEngine;
using Norvonor.LPEngine.MVC;

namespace Norvonor.LPEngine.UI
{
    public class PauseMenuController : MonoBehaviour
    {
        /// <summary>
        /// Written by PauseMenuSuppression, which keeps it true while any suppressor is enabled.
        /// </summary>
        public static bool SUPPRESS_PAUSE_MENU = false;
        public const string PAUSE_MENU_PAUSE_LOCK = "PAUSE_MENU_LOCK";

        [SerializeField] private BaseViewContext _pauseContext;                                       // Some pause context 
        private bool _pauseMenuLocked = false;                                                        // Are we currently trying to open a menu
        private bool _isPauseMenuOpen = false;                                                        // Is the pause menu currently open

        private void Awake()
        {
            // Pause state and _isPauseMenuOpen change only through these events, not when the menu
            // is requested.
            _pauseContext.OnContextOpened += ContextOpened;
            _pauseContext.OnContextClosed += ContextClosed;
        }

        private void ContextOpened()
        {
            _isPauseMenuOpen = true;
            GameManager.GAME.SetPause(true, gameObject, PAUSE_MENU_PAUSE_LOCK);
        }
        private void ContextClosed()
        {
            _isPauseMenuOpen = false;
            GameManager.GAME.SetPause(false, gameObject, PAUSE_MENU_PAUSE_LOCK);
        }

        private void Update()
        {
            if (GameManager.INPUT.GetStartButtonDown())
            {
                if (_pauseMenuLocked || SUPPRESS_PAUSE_MENU || GameManager.TransitionManager.IsInTransition)
                {
                    return;
                }
                TogglePauseMenu();
            }
        }

        public void OpenPauseMenu()
        {
            GameManager.INPUT.SetInteractDelay(3);
            if (_isPauseMenuOpen == false)
            {
                _pauseMenuLocked = true;
                // Cleared only when the context reports that it has finished entering.
                _pauseContext.EnterContext(() => { _pauseMenuLocked = false; });
            }
        }

        public void TogglePauseMenu()
        {
            GameManager.INPUT.SetInteractDelay(3);
            if (_isPauseMenuOpen == false)
            {
                _pauseMenuLocked = true;
                _pauseContext.EnterContext(() => { _pauseMenuLocked = false; });
            }
            else
            {
                // Closing sets no lock, and unpausing happens in ContextClosed.
                _pauseContext.ExitContext(null);
            }
        }
    }
}
