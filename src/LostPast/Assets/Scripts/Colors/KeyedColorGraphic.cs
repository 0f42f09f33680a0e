/*
 * Tints a UI Graphic with the color that the active provider holds for a key. While enabled it is
 * subscribed to the ColorProviderManager, so every broadcast repaints it, and it applies the
 * current color as soon as it is enabled. Subclasses change the key through ActiveKey or override
 * SetColor to color something else.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Norvonor.LPEngine.Colors
{
    [RequireComponent(typeof(Graphic))]
    public class KeyedColorGraphic : MonoBehaviour, IKeyedColorProviderUser
    {
        [SerializeField] private ColorKey _key;
        private Graphic _graphic;

        /// <summary>
        /// Read on every repaint, so a subclass can switch keys at runtime.
        /// </summary>
        protected virtual ColorKey ActiveKey => _key;

        private void OnEnable()
        {
            if (_graphic == null)
            {
                _graphic = GetComponent<Graphic>();
            }

            if (ColorProviderManager.Instance != null)
            {
                ColorProviderManager.Instance.SubscribeToOnProviderChanged(this);
            }

            RefreshColor();
        }

        private void OnDisable()
        {
            if (ColorProviderManager.Instance != null)
            {
                ColorProviderManager.Instance.UnsubscribeToOnProviderChanged(this);
            }
        }

        public virtual void SetColor(KeyedColorProvider provider)
        {
            var color = provider.GetColor(ActiveKey);
            SetColor(color);
        }

        private void SetColor(Color color)
        {
            // Fetched again if missing, so a call that arrives before OnEnable still finds the
            // Graphic.
            if (_graphic == null)
            {
                _graphic = GetComponent<Graphic>();
            }

            _graphic.color = color;
        }

        protected void RefreshColor()
        {
            // Skips when there is no manager or no active provider yet, and leaves the current
            // color as it is.
            if (ColorProviderManager.Instance != null && ColorProviderManager.Instance.ActiveColorProvider != null)
            {
                SetColor(ColorProviderManager.Instance.ActiveColorProvider);
            }
        }
    }
}
