/*
 * Forwards to another action only when every scene-state parameter component on the same object
 * reports resolved, and optionally only the first time. Parameters are collected and subscribed to
 * the scene-state manager on enable and unsubscribed on disable. DoAction reads the array that
 * OnEnable fills.
 */
using Norvonor.LPEngine.SceneState;
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class ConditionalCheckActionPassthrough : BaseAction
    {
        [SerializeField]
        private BaseAction _onConditionsMetAction;
        [SerializeField]
        private bool _isOneShot;

        private bool _hasBeenFired;
        private SceneStateObjectParameter[] _parameters;


        private void OnEnable()
        {
            _parameters = GetComponents<SceneStateObjectParameter>();
            if (SceneStateManager.Instance != null)
            {
                foreach (var parameter in _parameters)
                {
                    parameter.SubscribeToManager(SceneStateManager.Instance);
                }
            }

        }

        private void OnDisable()
        {
            if (SceneStateManager.Instance != null)
            {
                foreach (var parameter in _parameters)
                {
                    parameter.UnsubscribeToManager(SceneStateManager.Instance);
                }
            }
        }

        public override void DoAction()
        {
            // With one-shot on, calls after the first success return at once. Failed checks do not
            // count as firing.
            if (_isOneShot && _hasBeenFired) { return; }

            bool allParametersResolved = true;
            // An object with no parameter components passes the check, so the action fires.
            foreach (var parameter in _parameters)
            {
                if (!parameter.IsResolved())
                {
                    allParametersResolved = false;
                    break;
                }
            }

            if (allParametersResolved)
            {
                _hasBeenFired = true;
                if(_onConditionsMetAction != null)
                {
                    _onConditionsMetAction.DoAction();
                }
            }
        }
    }
}
