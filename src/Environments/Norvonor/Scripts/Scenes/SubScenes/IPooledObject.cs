using UnityEngine;

namespace Norvonor.LPEngine.Highway
{
    public interface IPooledObject
    {
        void ReturnToPool();
    }
}
