/*
 * Runs the configured trigger actions once, in Start.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions.Triggers
{
    public class OnSceneStartActionTrigger : BaseActionTrigger
    {
        private void Start()
        {
            OnActionTriggered();
        }
    }
}
