/*
 * Swaps between two objects. At Start the first is shown and the second hidden, and firing the
 * action hides the first and shows the second. Unassigned slots are skipped.
 */
using UnityEngine;


namespace Norvonor.LPEngine.Actions
{
    public class ToggleActiveGameObject : BaseAction
    {
        [SerializeField] private GameObject _startObj;
        [SerializeField] private GameObject _toggleObj;

        private void Start()
        {
            if (_startObj != null)
            {
                _startObj.SetActive(true);
            }

            if (_toggleObj != null)
            {
                _toggleObj.SetActive(false);
            }
        }

        /// <summary>
        /// Firing a second time changes nothing, because this only ever sets the swapped state.
        /// </summary>
        public override void DoAction()
        {
            if (_startObj != null)
            {
                _startObj.SetActive(false);
            }

            if (_toggleObj != null)
            {
                _toggleObj.SetActive(true);
            }
        }
    }
}
