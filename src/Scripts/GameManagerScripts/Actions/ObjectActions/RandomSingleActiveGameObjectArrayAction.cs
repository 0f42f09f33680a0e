/*
 * Turns on one object chosen at random from the array and turns off all the others, without
 * choosing the same object twice in a row.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class RandomSingleActiveGameObjectArrayAction : BaseAction
    {
        [SerializeField]
        private GameObject[] _gameObjects;

        private int _previousIndex = -1;

        public override void DoAction()
        {
            var ran = Random.Range(0, _gameObjects.Length);
            if (ran == _previousIndex)
            {
                // A repeated pick steps back one and wraps to the end; for example, with 4 objects
                // and a previous pick of 0, a roll of 0 becomes 3.
                ran--;
                if (ran < 0)
                {
                    ran = _gameObjects.Length - 1;
                }
            }
            
            _previousIndex = ran;
            for (int i = 0; i < _gameObjects.Length; i++)
            {
                _gameObjects[i].SetActive(i == ran);
            }
        }
    }
}
