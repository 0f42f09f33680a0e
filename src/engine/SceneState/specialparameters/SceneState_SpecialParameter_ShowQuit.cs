/*
 * Condition that ignores scene state and compares a configured bool with
 * GameManager.SHOULD_SHOW_QUIT_BUTTON.
 */
using UnityEngine;

namespace Norvonor.LPEngine.SceneState.SpecialParameters
{
    public class ShowQuitButtonSpecialParameter : SceneStateObjectParameter
    {
        [SerializeField] private bool _checkValue;
        
        public override bool IsResolved()
        {
            return _checkValue == GameManager.SHOULD_SHOW_QUIT_BUTTON;
        }

        /// <summary>
        /// Nothing is subscribed, so this never raises OnParameterUpdated. Its result counts only
        /// when another update or the first evaluation triggers a check.
        /// </summary>
        public override void SubscribeToManager(SceneStateManager manager)
        {
            
        }

        public override void UnsubscribeToManager(SceneStateManager manager)
        {
            
        }
    }
}
