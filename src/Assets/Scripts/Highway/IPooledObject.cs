/*
 * Contract for pooled objects that can own pooled children and return themselves to the pool.
 */
namespace Norvonor.LPEngine.Highway
{
    public interface IPooledObject
    {
        void AddChild(IPooledObject child);
        void ReturnToPool();
    }
}
