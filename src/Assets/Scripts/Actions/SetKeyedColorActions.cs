/*
 * Three actions that lock, set or unlock the color for a ColorKey on the ColorProviderManager
 * singleton. Each one is a no-op when no manager instance exists, so they can fire before the
 * manager is present.
 */
using Norvonor.LPEngine.Colors;
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
	public class LockKeyedColorAction : BaseAction
    {
        [SerializeField]
        private ColorKey _key;

        [SerializeField]
        private Color _color;

        public override void DoAction()
        {
            if(ColorProviderManager.Instance != null)
            {
                ColorProviderManager.Instance.LockColor(_key, _color);
            }
        }
    }

    public class SetKeyedColorAction : BaseAction
    {
        [SerializeField]
        private ColorKey _key;

        /// <summary>
        /// Defaults to white, unlike the locking action, whose color field starts at the struct
        /// default.
        /// </summary>
        [SerializeField]
        private Color _color = Color.white;

        public override void DoAction()
        {
            if (ColorProviderManager.Instance != null)
            {
                ColorProviderManager.Instance.SetColor(_key, _color);
            }
        }
    }

    public class UnlockKeyedColorAction : BaseAction
    {
        [SerializeField]
        private ColorKey _key;

        public override void DoAction()
        {
            if (ColorProviderManager.Instance != null)
            {
                ColorProviderManager.Instance.UnlockColor(_key);
            }
        }
    }
}
