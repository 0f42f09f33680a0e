/*
 * Exposes an integer weight that implementing objects report through a read-only property.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Utilities
{
    public interface IWeighted
    {

        public int Weight { get; }

    }

}
