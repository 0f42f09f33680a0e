/*
 * Sets the input manager's interact delay to the configured frame count, and skips this when no
 * input manager exists.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class SetInteractDelayAction : BaseAction
    {
        [SerializeField]
        private int _delayFrames = 1;

        public override void DoAction()
        {
            if (GameManager.INPUT != null)
            {
                GameManager.INPUT.SetInteractDelay(_delayFrames);
            }
        }
    }
}
