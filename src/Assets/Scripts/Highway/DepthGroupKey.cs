/*
 * Depth layers numbered from front to back, starting at zero.
 */
namespace Norvonor.LPEngine.Highway
{
    public enum DepthGroupKey
    {
        Forground = 0,
        Midground = 1,
        Background = 2,
    }
}
