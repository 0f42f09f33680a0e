/*
 * Detaches the override object, or this object, to the scene root and marks it to survive scene
 * loads; it must be unparented first because DontDestroyOnLoad acts on root objects.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class SaveThisGameObjectAction : BaseAction
    {
        [SerializeField]
        private GameObject _overrideObject;

        public override void DoAction()
        {
            var objectToSave = _overrideObject != null ? _overrideObject : gameObject;
            objectToSave.transform.SetParent(null);
            DontDestroyOnLoad(objectToSave);    
        }
    }
}
