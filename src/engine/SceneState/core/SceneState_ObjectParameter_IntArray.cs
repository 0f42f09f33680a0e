/*
 * Shows or hides each object in an array by comparing its position with an int scene-state value.
 * OnEnable subscribes to that key and applies the current value at once. OnDisable unsubscribes,
 * so changes made while disabled are picked up on the next enable.
 */
using UnityEngine;

namespace Norvonor.LPEngine.SceneState
{
    public class IntArraySceneStateObject : MonoBehaviour
    {
        /// <summary>
        /// The array index is the left operand. With Less and a value of 3, indices 0, 1 and 2 are
        /// shown and the rest hidden.
        /// </summary>
        public enum DisplayMode
        {
            Equal,
            Less,
            Greater,
            LessOrEqual,
            GreaterOrEqual,
            NotEqual
        }
        
        [KeyedStringDropdown(typeof(IntSceneStateObjectParameter), typeof(IntSceneStateActionParameter))]
        [SerializeField] private string _parameterName;

        [Tooltip("Array Elements Can Be Null!")]
        [SerializeField] private GameObject[] _objects;
        
        [Tooltip("Display Mode Example: ITEM INDEX < PARAMETER VALUE")]
        [SerializeField] private DisplayMode _displayMode;

        private void OnEnable()
        {
            // There is no retry, so without a manager at enable time nothing is applied until the
            // next enable.
            if(SceneStateManager.Instance == null)
                return;

            // Removing first prevents a duplicate subscription if OnEnable runs again before
            // OnDisable.
            SceneStateManager.Instance.UnsubscribeToValue<int>(_parameterName, OnParameterUpdated);
            SceneStateManager.Instance.SubscribeToValue<int>(_parameterName, OnParameterUpdated);

            var initValue = SceneStateManager.Instance.GetValue<int>(_parameterName);
            OnParameterUpdated(initValue);
        }

        private void OnDisable()
        {
            if(SceneStateManager.Instance == null)
                return;
						
            SceneStateManager.Instance.UnsubscribeToValue<int>(_parameterName, OnParameterUpdated);
        }

        private void OnParameterUpdated(int value)
        {
            for (var i = 0; i < _objects.Length; i++)
            {
                // Null slots are skipped but keep their index, so later objects are compared by
                // their position in the array.
                if (_objects[i] != null)
                {
                    var condition = Eval(value, i);
                    _objects[i].SetActive(condition);
                }
            }
        }

        private bool Eval(int value, int index)
        {
            switch (_displayMode)
            {
                case DisplayMode.Equal:
                    return index == value;
                case DisplayMode.Greater:
                    return index > value;
                case DisplayMode.Less:
                    return index < value;
                case DisplayMode.LessOrEqual:
                    return index <= value;
                case DisplayMode.GreaterOrEqual:
                    return index >= value;
                case DisplayMode.NotEqual:
                    return index != value;
            }

            // Reached only when the display mode holds a value outside the enum.
            return false;
        }
    }
}
