/*
 * Singleton that owns the active KeyedColorProvider and broadcasts it to subscribed
 * IKeyedColorProviderUser objects. The singleton setup and every SetColor or LockColor call invoke
 * each subscriber's SetColor with the provider. Only LockColor can change a locked key: SetColor
 * skips locked keys but still notifies subscribers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Norvonor.LPEngine.Colors
{
    public class ColorProviderManager : SingletonMonoBehavior<ColorProviderManager>
    {
        private Action<KeyedColorProvider> _onColorProviderChanged;

        [SerializeField]
        private KeyedColorProvider _defaultColorProvider;
        private KeyedColorProvider _activeColorProvider;

        private List<ColorKey> _colorLocks;

        public KeyedColorProvider DefaultColorProvider => _defaultColorProvider;
        public KeyedColorProvider ActiveColorProvider => _activeColorProvider;

        public void SubscribeToOnProviderChanged(IKeyedColorProviderUser user)
        {
            // Removing before adding means a user that subscribes twice is still called only once
            // per change.
            _onColorProviderChanged -= user.SetColor;
            _onColorProviderChanged += user.SetColor;
        }

        public void UnsubscribeToOnProviderChanged(IKeyedColorProviderUser user)
        {
            _onColorProviderChanged -= user.SetColor;
        }

        /// <summary>
        /// The lock list and the active provider are assigned here, so GetColor, SetColor and
        /// LockColor need this to have run first.
        /// </summary>
        protected override void OnSetSingleton()
        {
            _colorLocks = new List<ColorKey>();

            _activeColorProvider = _defaultColorProvider;
            _onColorProviderChanged?.Invoke(_activeColorProvider);
        }

        public Color GetColor(ColorKey key)
        {
            return _activeColorProvider.GetColor(key);
        }

        public void SetColor(ColorKey key, Color color)
        {
            if (!_colorLocks.Contains(key))
            {
                _activeColorProvider.SetColor(key, color);
            }

            _onColorProviderChanged?.Invoke(_activeColorProvider);
        }

        public void LockColor(ColorKey key, Color color)
        {
            _activeColorProvider.SetColor(key, color);

            if (!_colorLocks.Contains(key))
            {
                _colorLocks.Add(key);
            }

            _onColorProviderChanged?.Invoke(_activeColorProvider);
        }

        public void UnlockColor(ColorKey colorToUnlock)
        {
            // Unlocking does not notify subscribers, and the locked color stays until the next
            // SetColor or LockColor on that key.
            if (_colorLocks.Contains(colorToUnlock))
            {
                _colorLocks.Remove(colorToUnlock);
            }
        }
    }
}
