/*
 * Lets an object accept a float slowdown modifier through one setter.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public interface ISlowdownable
    {
        public void SetSlowdownModifier(float slowdownModifier);
    }

}
