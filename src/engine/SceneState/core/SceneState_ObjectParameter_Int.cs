/*
 * Int condition that compares the configured Value with the stored value using the selected
 * comparison.
 */
using UnityEngine;

namespace Norvonor.LPEngine.SceneState
{
    public class IntSceneStateObjectParameter : SceneStateObjectParameter<int>
    {
        public Comparisons Comparison;
        
        public override bool IsResolved(int withValue)
        {
            switch (Comparison)
            {
                // Value is the left operand. With IsGreaterOrEqual, a Value of 3 and a stored 3,
                // the check is 3 >= 3, which is true.
                case Comparisons.IsEqual:
                    return Value == withValue;
                case Comparisons.IsLess:
                    return Value < withValue;
                case Comparisons.IsGreater:
                    return Value > withValue;
                case Comparisons.IsLessOrEqual:
                    return Value <= withValue;
                case Comparisons.IsGreaterOrEqual:
                    return Value >= withValue;
            }

            // Reached only when Comparison holds a value outside the enum.
            return false;
        }
    }
}
