/*
 * Moves an object to the position of one transform picked at random from a list, and leaves it in
 * place when the selection comes back null.
 */
using UnityEngine;
using Norvonor.LPEngine.Utilities;

namespace Norvonor.LPEngine.Actions
{
    public class MoveToRandomTransformAction : BaseAction
    {
        [SerializeField]
        private GameObject _objToMove;
        [SerializeField]
        private Transform[] _randomTransforms;

        public override void DoAction()
        {
            var selection = _randomTransforms.GetRandomSelection();

            if (selection != null)
            {
                _objToMove.transform.position = selection.position;
            }
        }
    }
}
