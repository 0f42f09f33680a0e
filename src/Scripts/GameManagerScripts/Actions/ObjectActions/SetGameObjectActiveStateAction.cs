/*
 * Sets the active state of the override object, or of this object when none is assigned, to the
 * configured value.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class SetGameObjectActiveStateAction : BaseAction
    {
        [SerializeField] private GameObject _overrideGameObject;
        [SerializeField] private bool _setToActiveState;

        public override void DoAction()
        {
            var objectToSet = _overrideGameObject != null ? _overrideGameObject : gameObject;
            objectToSet.SetActive(_setToActiveState);
        }
    }
}
