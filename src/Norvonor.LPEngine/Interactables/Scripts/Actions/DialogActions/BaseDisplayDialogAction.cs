/*
 * OnDialogOver runs each serialized follow-up action in array order; subclasses may override it.
 */
using Norvonor.LPEngine.Actions;
using UnityEngine;

namespace Norvonor.LPEngine
{
    public abstract class BaseDisplayDialogAction : BaseAction
    {
        [SerializeField]
        private BaseAction[] _onDialogOverActions;

        protected virtual void OnDialogOver()
        {
            foreach (var action in _onDialogOverActions)
            {
                action.DoAction();
            }
        }
    }
}
