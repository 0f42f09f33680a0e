/*
 * Turns the lighting manager's cone and point specialty lights on or off separately, using two
 * inspector flags.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class SetSpecialtyLightsAction : BaseAction
    {
        [SerializeField]
        private bool _isConeLightEnabled;
        [SerializeField]
        private bool _isPointLightEnabled;

        public override void DoAction()
        {
            GameManager.LIGHTS.SetSpecialtyLights(_isConeLightEnabled, _isPointLightEnabled);
        }
    }
}
