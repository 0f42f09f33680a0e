/*
 * Base for components that read one option and push it to listeners. OptionsUpdated reads the
 * value through GetOptionValue and passes it to OnOptionsUpdated. The non-generic base lets
 * callers trigger this without knowing T.
 */
using System;
using UnityEngine;

namespace Norvonor.LPEngine.Options
{
    public abstract class BaseGetOption : MonoBehaviour
    {
        public abstract void OptionsUpdated();
    }

    public abstract class BaseGetOption<T> : BaseGetOption
    {
        public Action<T> OnOptionsUpdated;
        
        public abstract T GetOptionValue();
        
        public override void OptionsUpdated()
        {
            OnOptionsUpdated?.Invoke(GetOptionValue());
        }
    }
}
