/*
 * Runs one action chosen by how a collider inside this trigger is turned relative to this object.
 * While a matching collider stays, the signed angle from this forward to its forward, about this
 * object's up, selects an option's action or the default. Leaving the trigger restores the
 * default.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions.Triggers
{
	public class InTriggerDirectionalActions : MonoBehaviour
	{
		[SerializeField]
		private DirectionalActionOption[] _toggles = new DirectionalActionOption[0];

		[SerializeField]
		private BaseAction _defaultAction;

		[Header("Optional")]
		[SerializeField]
		private string _requiredTag;

		private BaseAction _mostRecentAction;

		public DirectionalActionOption[] AllToggles { get { return _toggles; } }

		private void Awake()
		{
			ResetToDefault();
		}

		private void OnTriggerStay(Collider other)
		{
			if (!string.IsNullOrEmpty(_requiredTag) && !other.gameObject.CompareTag(_requiredTag))
			{
				return;
			}

			var otherForward = other.transform.forward;
			var signedAngle = Vector3.SignedAngle(transform.forward, otherForward, transform.up);
			var foundToggle = false;
			// Options are checked in array order and only the first match counts, so earlier
			// entries win where ranges overlap.
			BaseAction currentAction = _defaultAction;
			for (var i = 0; i < _toggles.Length; i++)
			{
				var isBetween = IsBetween(signedAngle, _toggles[i].MinAngle, _toggles[i].MaxAngle);
				if(!foundToggle && isBetween)
				{
					foundToggle = true;
					currentAction = _toggles[i].BaseAction;
				}
			}

			// Comparing with the last action run makes it fire only on a change, not every physics
			// step.
			if(currentAction != _mostRecentAction)
			{
				currentAction.DoAction();
				_mostRecentAction = currentAction;
			}
		}

		private bool IsBetween(float signedAngle, float minAngle, float maxAngle)
		{
			// Both the angle and the upper bound are measured from the minimum and wrapped once
			// into positive degrees. For a range of -45 to 45, angle 10 gives 55 < 90 and is
			// inside; angle -90 gives 315 and is outside.
			signedAngle -= minAngle;
			maxAngle -= minAngle;

			if(signedAngle < 0)
			{
				signedAngle += 360;
			}

			if(maxAngle < 0)
			{
				maxAngle += 360;
			}

			return signedAngle < maxAngle;
		}

		private void OnTriggerExit(Collider other)
		{
			if (string.IsNullOrEmpty(_requiredTag) || other.gameObject.CompareTag(_requiredTag))
			{
				ResetToDefault();
			}
		}

		private void ResetToDefault()
		{
			// On Awake the last action is still null, so the default runs once at startup.
			if(_mostRecentAction != _defaultAction)
			{
				_defaultAction.DoAction();
			}
			_mostRecentAction = _defaultAction;
		}
	}
}
