/*
 * Debug action that sets Unity's global Time.timeScale to the configured value; 0 stops scaled
 * time.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions.DebugActions
{
    public class SetTimeScaleDebugAction : BaseAction
    {
        [SerializeField]
        private float _timeScale;

        public override void DoAction()
        {
            Time.timeScale = _timeScale;
        }
    }
}
