/*
 * Color slots used with ColorProviderManager; Unity serializes the explicit numbers, so keep them
 * stable.
 */
namespace Norvonor.LPEngine.Colors
{
    public enum ColorKey
    {
        DialogText = 0,
        DialogBackground = 1,
        MenuBackground = 2,
        MenuForeground = 3,
        MenuSelection = 4,
        Hidden = 5,
    }
}
