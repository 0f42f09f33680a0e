/*
 * Drives global shader lighting values from keyed LightColorSetting children. Init indexes the
 * children by key. SetLightSettings applies one setting at once and then rescans the scene for
 * point and cone lights. FadeLightSettings runs a coroutine that blends from the current setting
 * to the next each frame. Both paths share the active setting, the running coroutine and an
 * in-transition flag: an immediate set cancels a fade, and a second fade request is ignored.
 */
using System.Collections;
using System.Collections.Generic;
using Norvonor.LPEngine.Lights;
using Norvonor.LPEngine.Utilities;
using UnityEngine;

namespace Norvonor.LPEngine
{
    [ExecuteInEditMode]
    public class LightSettingController : MonoBehaviour
    {
        /// <summary>
        /// Shader property IDs are resolved once and reused for every global write.
        /// </summary>
        private static readonly int MAIN_LIGHT_COLOR = Shader.PropertyToID("MAIN_LIGHT_COLOR");
        private static readonly int SKY_COLOR = Shader.PropertyToID("SKY_COLOR");
        private static readonly int SKY_GRADIENT_0 = Shader.PropertyToID("SKY_GRADIENT0");
        private static readonly int SKY_GRADIENT_SCALE = Shader.PropertyToID("SKY_GRADIENT_SCALE");
        private static readonly int SKY_GRADIENT_OFFSET = Shader.PropertyToID("SKY_GRADIENT_OFFSET");
        private static readonly int ENABLE_LIGHT_ADD = Shader.PropertyToID("ENABLE_LIGHT_ADD");
        private static readonly int LIGHT_SATURATION = Shader.PropertyToID("LIGHT_SATURATION");
        private static readonly int POINT_LIGHT_ENABLED = Shader.PropertyToID("_PointLightEnabled");
        private static readonly int CONE_LIGHT_ENABLED = Shader.PropertyToID("_ConeLightIsEnabled");

        [SerializeField]
        private LightColorSetting _activeLightColorSetting;

        private Dictionary<string, LightColorSetting> _colorSettingDictionary;

        [SerializeField]
        private bool _pointLightEnabled;

        [SerializeField]
        private bool _coneLightEnabled;

        private bool _inTransition;

        private Coroutine _fadeLightCoroutine;

        /// <summary>
        /// Takes cone first and point second, and swaps them into the private method's order. The
        /// next SetLightSettings by key overwrites both from a scene scan.
        /// </summary>
        public void SetSpecialtyLights(bool coneLightEnabled, bool pointLightEnabled)
        {
            SetSpecialtyLightsEnabled(pointLightEnabled, coneLightEnabled);
        }

        /// <summary>
        /// Must run before either keyed method, because the dictionary stays null until then. On
        /// duplicate keys the first child found wins and later ones only log a warning.
        /// </summary>
        public void Init()
        {
            _colorSettingDictionary = new Dictionary<string, LightColorSetting>();

            var lightSettings = GetComponentsInChildren<LightColorSetting>();

            foreach (var l in lightSettings)
            {
                if (!_colorSettingDictionary.ContainsKey(l.Key))
                {
                    _colorSettingDictionary.Add(l.Key, l);
                }
                else
                {
                    Debug.LogWarningFormat("Duplicate Light Setting Key: {0}", l.Key);
                }
            }
        }

        public void SetLightSettings(string lightSettingKey)
        {
            if (_colorSettingDictionary.ContainsKey(lightSettingKey))
            {
                var setting = _colorSettingDictionary[lightSettingKey];
                SetLightSettings(setting);
            }
            else
            {
                Debug.LogWarning("Did not find lightSettingKey: " + lightSettingKey);
            }

            // Runs even when the key is missing, so the specialty light flags follow the scene
            // after every keyed set.
            RefreshSpecialtyLights();
        }

        /// <summary>
        /// Unlike the immediate path, a fade does not rescan the specialty lights.
        /// </summary>
        public void FadeLightSettings(string lightSettingKey, float duration)
        {
            if (_colorSettingDictionary.ContainsKey(lightSettingKey))
            {
                var setting = _colorSettingDictionary[lightSettingKey];
                FadeLightSettings(setting, duration);
            }
            else
            {
                Debug.LogWarning("Did not find lightSettingKey: " + lightSettingKey);
            }
        }


        #region Static Light Setting

        private void SetLightSettings(LightColorSetting newSetting)
        {
            // An immediate set cancels any running fade and clears the flag, so the fade cannot
            // overwrite this setting later and the next fade can start.
            if (_fadeLightCoroutine != null)
            {
                StopCoroutine(_fadeLightCoroutine);
                _fadeLightCoroutine = null;
                _inTransition = false;
            }

            _activeLightColorSetting = newSetting;
            SetGlobalColors(newSetting);
        }

        #endregion

        #region Fade Light Setting

        private void FadeLightSettings(LightColorSetting nextSetting, float duration)
        {
            // A fade requested while another is running is dropped, not queued.
            if (_inTransition)
            {
                return;
            }

            // Starts from _activeLightColorSetting, which changes only when a fade finishes or a
            // setting is applied directly.
            _fadeLightCoroutine = StartCoroutine(C_FadeLightSettings(_activeLightColorSetting, nextSetting, duration));
        }

        private IEnumerator C_FadeLightSettings(LightColorSetting currentSetting, LightColorSetting nextSetting, float fadeDuration)
        {
            _inTransition = true;

            var transition = new LightColorSettingTransition(currentSetting, nextSetting);

            var timer = 0f;
            // With duration 2 and steady 0.5 s frames, t goes 0.25, 0.5, 0.75, 1.0 and then 1.25,
            // because the test uses <=. Lerp clamps, so the last frame shows the end setting. A
            // duration of 0 with a positive frame time gives an infinite t, which also clamps to
            // the end.
            while(timer <= fadeDuration)
            {
                timer += Time.deltaTime;

                var lerpMod = timer / fadeDuration;
                transition.UpdateLerp(lerpMod);
                SetGlobalColors(transition);
                yield return 0;
            }

            // Only now does the target become the setting that the next fade starts from.
            _activeLightColorSetting = nextSetting;
            _fadeLightCoroutine = null;
            _inTransition = false;
        }
        #endregion

        private void SetGlobalColors(ILightColorSetting lightColorSetting)
        {
            Shader.SetGlobalColor(MAIN_LIGHT_COLOR, lightColorSetting.MainLightColor);
            Shader.SetGlobalColor(SKY_COLOR, lightColorSetting.SkyColor);
            Shader.SetGlobalColor(SKY_GRADIENT_0, lightColorSetting.SkyGradientColor0);
            Shader.SetGlobalFloat(SKY_GRADIENT_SCALE, lightColorSetting.SkyGradientScale);
            Shader.SetGlobalFloat(SKY_GRADIENT_OFFSET, lightColorSetting.SkyGradientOffset);
            // Booleans are sent as 1 or 0 because the globals are written as floats.
            Shader.SetGlobalFloat(ENABLE_LIGHT_ADD, lightColorSetting.EnableLightColorAdditive ? 1 : 0);
            Shader.SetGlobalFloat(LIGHT_SATURATION, lightColorSetting.Saturation);
        }

        //Find the point and cone light and set the global shader values
        private void RefreshSpecialtyLights()
        {
            // Searches the loaded scenes for any instance; the light's presence alone turns its
            // shader flag on.
            var pointLight = FindObjectOfType<PointLightController>();
            var coneLight = FindObjectOfType<ConeLightController>();

            bool pointLightPresent = pointLight != null;
            bool coneLightPresent = coneLight != null;

            SetSpecialtyLightsEnabled(pointLightPresent, coneLightPresent);
        }

        private void SetSpecialtyLightsEnabled(bool pointLight, bool coneLight)
        {
            Shader.SetGlobalFloat(POINT_LIGHT_ENABLED, pointLight ? 1 : 0);
            Shader.SetGlobalFloat(CONE_LIGHT_ENABLED, coneLight ? 1 : 0);
        }
    }
}
