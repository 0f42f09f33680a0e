/*
 * Holds one lighting palette, authored in the inspector, under a key: light, sky and gradient
 * colours, gradient scale and offset, saturation and an additive toggle. LightSettingController
 * collects these from its children by Key and writes them to global shader values. It applies them
 * directly or blends them through LightColorSettingTransition.
 */
using Norvonor.LPEngine.SceneState;
using UnityEngine;

namespace Norvonor.LPEngine
{
    public class LightColorSetting : MonoBehaviour, IKeyed, ILightColorSetting
    {
        [SerializeField]
        private string _key;
        
        [SerializeField]
        private Color _mainLightColor;
        [SerializeField]
        private Color _skyColor;
        [SerializeField]
        private Color _skyGradientColor0;
        [SerializeField]
        private float _skyGradientScale = 100;
        [SerializeField]
        private float _skyGradientOffset = 1;

        [SerializeField]
        private bool _enableLightColorAdditive;
        [SerializeField]
        private float _saturationMod = 0;

        public string Key => _key;

        public Color MainLightColor => _mainLightColor;

        public Color SkyColor => _skyColor;

        public Color SkyGradientColor0 => _skyGradientColor0;

        public float SkyGradientScale => _skyGradientScale;

        public float SkyGradientOffset => _skyGradientOffset;

        public float Saturation => _saturationMod;

        public bool EnableLightColorAdditive => _enableLightColorAdditive;
    }
}
