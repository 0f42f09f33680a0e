using UnityEngine;

namespace Norvonor.LPEngine.UI
{
    public class PauseMenuSuppression : MonoBehaviour
    {
        private void OnEnable()
        {
            PauseMenuController.SUPPRESS_PAUSE_MENU = true;
        }

        private void OnDisable()
        {
            PauseMenuController.SUPPRESS_PAUSE_MENU = false;
        }
    }
}
