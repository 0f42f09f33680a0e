/*
 * String condition that checks equality, inequality or containment against the stored string.
 */
using UnityEngine;

namespace Norvonor.LPEngine.SceneState
{
	public class StringSceneStateObjectParameter : SceneStateObjectParameter<string>
	{
		public enum StringComparisons
		{
			IS_EQUAL,
			IS_NOT_EQUAL,
			CONTAINS
		}

		[SerializeField] private StringComparisons _comparison;

		public override bool IsResolved(string withValue)
		{
			switch (_comparison)
			{
				case StringComparisons.IS_EQUAL:
					return IsEqual(withValue);
				case StringComparisons.IS_NOT_EQUAL:
					return !IsEqual(withValue);
				case StringComparisons.CONTAINS:
					return Contains(withValue);
			}

			return false;
		}

		private bool IsEqual(string withValue)
		{
			// Null and empty are treated as equal, so an empty Value matches a key that holds no
			// string.
			if (string.IsNullOrEmpty(withValue) && string.IsNullOrEmpty(Value))
			{
				return true;
			}

			return Value == withValue;
		}

		private bool Contains(string value)
		{
			if (Value == null || value == null)
			{
				return false;
			}

			// Checks whether the configured Value contains the stored string, not the reverse: a
			// Value of "abc" with a stored "b" is true.
			return Value.Contains(value);
		}
	}
}
