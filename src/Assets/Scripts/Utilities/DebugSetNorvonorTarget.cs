/*
 * Debug trigger set from the Inspector: ticking the flag makes the next Update pass the chosen
 * transform to SetFollow on a NorvonorManager found in the scene.
 */
using UnityEngine;
using Norvonor.LPEngine.NorvonorSystem;

public class DebugSetNorvonorTarget : MonoBehaviour
{
    [SerializeField]
    private Transform _newTarget;

    [SerializeField]
    private bool _setNewTargetTrigger;

    private void Update()
    {
        if (_setNewTargetTrigger)
        {
            // Cleared first, so each tick runs once even when no target or manager is found.
            _setNewTargetTrigger = false;
            if (_newTarget != null)
            {
                NorvonorManager manager = FindObjectOfType<NorvonorManager>();
                if (manager != null)
                {
                    manager.SetFollow(_newTarget);
                }
            }
        }
    }
}
