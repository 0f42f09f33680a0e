/*
 * Combines the SceneStateObjectParameter components on the same GameObject into one result:
 * resolved only when every one resolves. Awake collects them. The first OnEnable that finds a
 * manager subscribes each parameter, listens for its updates and evaluates once. Each later update
 * evaluates again and calls the resolved or unresolved hook. OnDestroy undoes the subscriptions.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Norvonor.LPEngine.SceneState
{
    public abstract class BaseSceneStateObject : MonoBehaviour
    {
        protected SceneStateObjectParameter[] Parameters;

        private bool _isInitialized = false;
        
        private void Awake()
        {
            Parameters = GetComponents<SceneStateObjectParameter>();
        }

        private void Start()
        {
            // Retries setup here in case no manager existed when OnEnable first ran.
            OnEnable();
        }

        private void OnEnable()
        {
            if(SceneStateManager.Instance == null)
                return;

            // Setup runs once. Disabling does not unsubscribe, so a component that deactivates its
            // own GameObject still hears updates and can turn it back on.
            if (!_isInitialized)
            {
                _isInitialized = true;
            
                foreach (var parameter in Parameters)
                {
                    parameter.SubscribeToManager(SceneStateManager.Instance);

                    // Removing first keeps a single handler per parameter.
                    parameter.OnParameterUpdated -= OnParameterUpdated;
                    parameter.OnParameterUpdated += OnParameterUpdated;
                }

                OnParameterUpdated();
            }
        }

        private void OnDestroy()
        {
            if (_isInitialized && SceneStateManager.Instance != null)
            {
                foreach (var parameter in Parameters)
                {
                    parameter.UnsubscribeToManager(SceneStateManager.Instance);
                    parameter.OnParameterUpdated -= OnParameterUpdated;
                }
            }
        }

        protected virtual void OnParameterUpdated()
        {
            // With no parameters the condition stays true, so the resolved hook runs.
            var condition = true;

            foreach (var parameter in Parameters)
            {
                if (!parameter.IsResolved())
                {
                    condition = false;
                    break;
                }
            }

            if (condition)
            {
                DoOnParametersResolved();
            }
            else
            {
                DoOnParametersUnresolved();
            }
        }
        
        protected abstract void DoOnParametersResolved();
        protected abstract void DoOnParametersUnresolved();
    }
}
