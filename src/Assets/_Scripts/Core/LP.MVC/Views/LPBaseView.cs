/*
 * Abstract contract for a keyed view that a BaseViewContext initialises, opens and closes through
 * callbacks, and that handles the back button and selection updates.
 */
using System;
using UnityEngine;

namespace Norvonor.LPEngine.MVC
{
    public abstract class BaseView : MonoBehaviour, IKeyed
    {
        public abstract BaseViewContext Context { get; }
        public abstract BaseViewSelectable StartSelectable { get; }
        public abstract string Key { get; }

        public abstract void Init(BaseViewContext context);
        public abstract void Open(Action onOpen);
        public abstract void Close(Action onClose);
        /// <summary>
        /// Implementations return true when they consumed the back press.
        /// </summary>
        public abstract bool OnBackButton();
        public abstract void ForceClosed();
        public abstract void UpdateSelectable(BaseViewSelectable newActiveSelectable);
    }
}
