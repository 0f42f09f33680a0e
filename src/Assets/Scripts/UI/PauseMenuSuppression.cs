/*
 * Suppresses the pause menu while any instance is enabled, using a count shared by all instances.
 */
using UnityEngine;

namespace Norvonor.LPEngine.UI
{
    public class PauseMenuSuppression : MonoBehaviour
    {
        private static int ACTIVE_SUPPRESSIONS = 0;

        private void OnEnable()
        {
            ACTIVE_SUPPRESSIONS++;
            PauseMenuController.SUPPRESS_PAUSE_MENU = true;
        }

        private void OnDisable()
        {
            ACTIVE_SUPPRESSIONS--;
            // With two suppressors enabled and one then disabled, the count is 1, so the menu
            // stays suppressed.
            PauseMenuController.SUPPRESS_PAUSE_MENU = ACTIVE_SUPPRESSIONS > 0;
        }
    }
}
