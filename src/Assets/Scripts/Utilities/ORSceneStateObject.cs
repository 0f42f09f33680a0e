using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.SceneState;
using UnityEngine;

/// <summary>
/// Scene-state object with OR logic. On each parameter update, runs every on-resolved action if any
/// parameter is resolved, otherwise every on-unresolved action.
/// </summary>
public class ORSceneStateObject : BaseSceneStateObject
{
    [SerializeField]
    private BaseAction[] _onResolved;

    [SerializeField]
    private BaseAction[] _onUnresolved;

    protected override void DoOnParametersResolved()
    {
        foreach (BaseAction a in _onResolved)
        {
            a.DoAction();
        }
    }

    protected override void DoOnParametersUnresolved()
    {
        foreach (BaseAction a in _onUnresolved)
        {
            a.DoAction();
        }
    }

    /// <summary>
    /// Runs on every update, not only when the result changes, so the same actions can run again.
    /// With no parameters the unresolved actions run.
    /// </summary>
    protected override void OnParameterUpdated()
    {
        bool hasPassingCondition = false;
        foreach (SceneStateObjectParameter p in Parameters)
        {
            if (p.IsResolved())
            {
                hasPassingCondition = true;
                // The first resolved parameter settles the result.
                break;
            }
        }

        if (hasPassingCondition)
        {
            DoOnParametersResolved();
            return;
        }

        DoOnParametersUnresolved();
    }
}
