/*
 * An action with a string key that, when run, runs each of its serialized actions in array order.
 */
using Norvonor.LPEngine.Actions;
using UnityEngine;

public class KeyedAction : BaseAction, IKeyed
{
    [SerializeField]
    private string _key;

    [SerializeField]
    private BaseAction[] _actions;

    public string Key
    {
        get { return _key; }
    }

    public override void DoAction()
    {
        foreach (var action in _actions)
        {
            action.DoAction();
        }
    }
}
