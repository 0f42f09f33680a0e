/*
 * Base for indicators that show which of several entries is current and report indices the user
 * picks.
 */
using System;
using UnityEngine;

namespace Norvonor.LPEngine.MVC
{
    public abstract class BaseCurrentSelectionIndicator : MonoBehaviour
    {
        public Action<int> OnSelectionIndicatorChanged;

        public abstract void Init(int numberOfSelections);
        public abstract void SetIndex(int index);
    }
}
