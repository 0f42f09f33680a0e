/*
 * Defines the contract every screen transition implements: SetUp selects the arguments,
 * DoTransition runs the animation as a coroutine on this component, and ClearTransition hides it.
 * The generic subclass binds a concrete argument type and routes untyped SetUp calls to the typed
 * overload.
 */
using System.Collections;
using UnityEngine;

namespace Norvonor.LPEngine.Transitions
{
    public abstract class BaseTransition : MonoBehaviour
    {
        public abstract BaseTransitionArgs DefaultArgs { get; }
        public abstract TransitionManager.TransitionTypes GetTransitionType();
        public abstract void SetUp(BaseTransitionArgs args = null);
        protected abstract IEnumerator C_DoTransition(bool transitionOut);
        public abstract void ClearTransition();

        public Coroutine DoTransition(bool transitionOut)
        {
            return StartCoroutine(C_DoTransition(transitionOut));
        }
    }

    public abstract class BaseTransition<T> : BaseTransition
        where T : BaseTransitionArgs
    {
        [SerializeField] protected T _defaultArgs;
        public abstract void SetUp(T args = null);

        public override BaseTransitionArgs DefaultArgs => _defaultArgs;

        public override void SetUp(BaseTransitionArgs args = null)
        {
            // An argument object of another type becomes null here, so the typed overload receives
            // null rather than an exception being thrown.
            T typedArgs = args as T;
            SetUp(typedArgs);
        }
    }
}
