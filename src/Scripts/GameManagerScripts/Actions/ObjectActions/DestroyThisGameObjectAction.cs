/*
 * Destroys the override object if one is assigned, otherwise this action's own object; Unity
 * carries out Destroy at the end of the current frame.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class DestroyThisGameObjectAction : BaseAction
    {
        [SerializeField]
        private GameObject _overrideObjectToDestroy;

        public override void DoAction()
        {
            var objectToDestroy = _overrideObjectToDestroy != null ? _overrideObjectToDestroy : gameObject;
            Destroy(objectToDestroy);
        }
    }
}
