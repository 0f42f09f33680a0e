/*
 * Callback-based promise: Fulfill runs the OnComplete callbacks, and a callback added after
 * fulfilment runs at once. Break runs the failure callbacks but records no state, so OnFailure
 * callbacks added later never run. Promise<T> adds typed result callbacks, and DelayedPromise
 * holds an action that Begin runs, breaking instead when no action was set.
 */
using System;

namespace Norvonor.Promises
{
    public class Promise
    {
        protected bool _isFulfilled;
        private Action _onComplete;
        private Action _onFailure;

        public void Fulfill()
        {
            // Callbacks run before the flag is set, so they see IsFulfilled as false. Calling
            // Fulfill again reruns them all.
            _onComplete?.Invoke();
            _isFulfilled = true;
        }

        public void Break()
        {
            _onFailure?.Invoke();
        }

        public Promise OnComplete(Action onComplete)
        {
            _onComplete += onComplete;
            if (_isFulfilled)
            {
                onComplete?.Invoke();
            }

            return this;
        }

        public Promise OnFailure(Action onFailure)
        {
            _onFailure += onFailure;
            
            return this;
        }

        public bool IsFulfilled()
        {
            return _isFulfilled;
        }

        public static implicit operator bool(Promise value)
        {
            // Lets a promise be tested directly as a bool meaning "fulfilled". A null promise
            // throws here.
            return value._isFulfilled;
        }
    }

    public class Promise<T> : Promise
    {
        private T          _result;
        /// <summary>
        /// This field hides the base's Action list. Fulfill(T) runs these typed callbacks first,
        /// then the base ones through Fulfill().
        /// </summary>
        private Action<T> _onComplete;

        public void Fulfill(T result)
        {
            _result = result;
            _onComplete?.Invoke(result);
            Fulfill();
        }

        public T GetResult()
        {
            return _result;
        }

        public Promise<T> OnComplete(Action<T> onComplete)
        {
            _onComplete += onComplete;
            if (_isFulfilled)
            {
                onComplete?.Invoke(_result);
            }

            return this;
        }
    }

    public class DelayedPromise : Promise
    {
        private Action _promiseAction;

        public void SetPromiseAction(Action promiseAction)
        {
            _promiseAction = promiseAction;
        }

        public void Begin()
        {
            if (_promiseAction != null)
            {
                // Begin does not fulfil the promise itself, so the action must call Fulfill or
                // Break.
                _promiseAction();
            }
            else
            {
                Break();
            }
        }
    }
}
