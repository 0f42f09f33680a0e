/*
 * Sets each non-null object in the array to the configured active state, skipping empty slots; it
 * activates them by default.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class SetGameObjectArrayActiveStateAction : BaseAction
    {
        [SerializeField]
        private GameObject[] _gameObjects;
        [SerializeField]
        private bool _toState = true;

        public override void DoAction()
        {
            foreach (var gameObjectInArray in _gameObjects)
            {
                if (gameObjectInArray != null)
                {
                    gameObjectInArray.SetActive(_toState);
                }
            }
        }
    }
}
