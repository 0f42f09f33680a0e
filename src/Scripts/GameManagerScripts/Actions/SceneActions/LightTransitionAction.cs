/*
 * Fades to the keyed light setting over the set duration instead of applying it at once.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class LightTransitionAction : LightChangeAction
    {
        [SerializeField] 
        private float _duration = 1f;
        
        public override void DoAction()
        {
            GameManager.LIGHTS.FadeLightSettings(_lightSettingKey, _duration);
        }
    }
}
