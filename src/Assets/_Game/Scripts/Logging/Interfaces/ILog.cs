/*
 * Declares an interface with no members.
 */
namespace Norvonor.Logging
{
    public interface ILog
    {
    }
}
