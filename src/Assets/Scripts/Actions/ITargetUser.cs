/*
 * Contract for components that accept a target Transform, optionally with a callback for when it
 * is reached.
 */
using System;
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public interface ITargetUser
    {
        void SetTarget(Transform target);
        void SetTarget(Transform target, Action onTargetReached);
    }
}
