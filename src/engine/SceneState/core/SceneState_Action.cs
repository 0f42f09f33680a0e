/*
 * An action that applies every SceneStateActionParameter on the same GameObject, optionally only
 * the first time it runs.
 */
using Norvonor.LPEngine.Actions;
using UnityEngine;

namespace Norvonor.LPEngine.SceneState
{
	public class SceneStateAction : BaseAction
	{
		protected SceneStateActionParameter[] _parameters;
		[SerializeField] protected bool IsOneShot;

		private bool _hasFired;
		
		private void OnEnable()
		{
			_parameters = GetComponents<SceneStateActionParameter>();
		}

		public override void DoAction()
		{
			if (IsOneShot && _hasFired)
			{
				return;
			}

			// The flag is set before anything is resolved, so a one-shot counts as fired even if
			// it has no parameters.
			_hasFired = true;
			
			// OnEnable has not run on an inactive object, so the parameters are collected here.
			if(!gameObject.activeInHierarchy)
				OnEnable();
			
			if (_parameters != null)
			{
				foreach (var parameter in _parameters)
				{
					if (parameter != null)
					{
						parameter.Resolve();
					}
				}
			}
		}
	}
}
