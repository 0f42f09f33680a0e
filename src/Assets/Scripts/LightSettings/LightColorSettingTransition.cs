/*
 * Blends two lighting settings for a fade. UpdateLerp stores t, and each property reads both ends
 * and interpolates when accessed, so LightSettingController sets t and then reads every value each
 * frame. Unity's Lerp clamps t to the 0 to 1 range.
 */
using Norvonor.LPEngine.SceneState;
using UnityEngine;

namespace Norvonor.LPEngine
{
    public class LightColorSettingTransition : ILightColorSetting
    {
        private ILightColorSetting _startSetting;
        private ILightColorSetting _endSetting;

        private float _currentLerpValue;

        public LightColorSettingTransition(ILightColorSetting startSetting, ILightColorSetting endSetting)
        {
            _startSetting = startSetting;
            _endSetting = endSetting;
        }

        public void UpdateLerp(float t)
        {
            _currentLerpValue = t;
        }

        public Color MainLightColor => Color.Lerp(_startSetting.MainLightColor, _endSetting.MainLightColor, _currentLerpValue);

        public Color SkyColor => Color.Lerp(_startSetting.SkyColor, _endSetting.SkyColor, _currentLerpValue);

        public Color SkyGradientColor0 => Color.Lerp(_startSetting.SkyGradientColor0, _endSetting.SkyGradientColor0, _currentLerpValue);

        public float SkyGradientScale => Mathf.Lerp(_startSetting.SkyGradientScale, _endSetting.SkyGradientScale, _currentLerpValue);

        public float SkyGradientOffset => Mathf.Lerp(_startSetting.SkyGradientOffset, _endSetting.SkyGradientOffset, _currentLerpValue);

        /// <summary>
        /// A boolean cannot blend, so it switches at the halfway point: t 0.49 gives the start
        /// value and t 0.5 gives the end value.
        /// </summary>
        public bool EnableLightColorAdditive => _currentLerpValue < .5f ? _startSetting.EnableLightColorAdditive : _endSetting.EnableLightColorAdditive;

        public float Saturation => Mathf.Lerp(_startSetting.Saturation, _endSetting.Saturation, _currentLerpValue);
    }
}
