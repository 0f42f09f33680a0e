/*
 * Contract for objects that take their color from a KeyedColorProvider.
 */
namespace Norvonor.LPEngine.Colors
{
    public interface IKeyedColorProviderUser
    {
        void SetColor(KeyedColorProvider provider);
    }
}
