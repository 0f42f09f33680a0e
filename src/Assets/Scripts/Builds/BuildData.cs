/*
 * Holds the build version label as a compile-time constant.
 */
namespace Norvonor.LPEngine.Builds
{
    public static class BuildData
    {
        public const string VERSION = "IGF_0.0.2";
    }
}
