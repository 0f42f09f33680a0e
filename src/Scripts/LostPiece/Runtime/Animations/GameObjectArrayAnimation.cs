/*
 * Shows one object of an array at a time, flipbook-style. Every _stepPace seconds it hides the
 * current object and shows the next, wrapping back to the first after the last.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Animations
{
    public class GameObjectArrayAnimation : MonoBehaviour
    {
        [SerializeField] private GameObject[] _gameObjects;

        [SerializeField] private float _stepPace = 1f;

        [SerializeField] private int _startIndex;

        private int _index;

        private float _timer;
        // Start is called before the first frame update
        void Start()
        {
            _index = _startIndex;

            // A start index past the end falls back to the first object.
            if (_index >= _gameObjects.Length)
            {
                _index = 0;
            }
            
            foreach (var obj in _gameObjects)
            {
                obj.SetActive(false);
            }

            _gameObjects[_index].SetActive(true);
        }

        // Update is called once per frame
        void Update()
        {
            _timer += Time.deltaTime;
            if (_timer > _stepPace)
            {
                // Resetting to zero drops the overshoot. With a pace of 1 s, a frame that lands
                // the timer at 1.2 s still leaves a full second before the next step.
                _timer = 0f;
                _gameObjects[_index].SetActive(false);
                _index++;
                if (_index >= _gameObjects.Length)
                {
                    _index = 0;
                }
                _gameObjects[_index].SetActive(true);
            }
        }
    }
}
