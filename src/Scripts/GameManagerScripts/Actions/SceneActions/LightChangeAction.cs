/*
 * Applies the keyed light setting at once; the key is protected so LightTransitionAction can reuse
 * it.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class LightChangeAction : BaseAction
    {
        [KeyedStringDropdown(typeof(LightColorSetting))]
        [SerializeField]
        protected string _lightSettingKey;

        public override void DoAction()
        {
            GameManager.LIGHTS.SetLightSettings(_lightSettingKey);
        }
    }
}
