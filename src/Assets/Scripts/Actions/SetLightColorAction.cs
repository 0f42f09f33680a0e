/*
 * Read-only bundle of lighting values: main light color, sky color and gradient settings, an
 * additive flag and saturation.
 */
using UnityEngine;

namespace Norvonor.LPEngine
{
    public interface ILightColorSetting
    {
        Color MainLightColor { get; }
        Color SkyColor { get; }
        Color SkyGradientColor0 { get; }
        float SkyGradientScale { get; }
        float SkyGradientOffset { get; }
        bool EnableLightColorAdditive { get; }
        float Saturation { get; }
    }
}
