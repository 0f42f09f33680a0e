/*
 * Adds a slider to the point indicator. The slider holds whole indices, dragging it moves the
 * marker and raises OnSelectionIndicatorChanged, and a SetIndex call from code updates it
 * silently.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Norvonor.LPEngine.MVC
{
    public class SliderCurrentSelectionIndicator : CurrentSelectionIndicator
    {
        [SerializeField] private Slider _slider;

        public override void Init(int numberOfSelections)
        {
            base.Init(numberOfSelections);

            // Example: 4 selections give a maximum of 3, one whole step per entry.
            _slider.maxValue = numberOfSelections - 1;
            _slider.wholeNumbers = true;
        }

        private void OnEnable()
        {
            _slider.onValueChanged.AddListener(OnSliderChanged);
        }

        private void OnDisable()
        {
            _slider.onValueChanged.RemoveAllListeners();
        }

        private void OnSliderChanged(float value)
        {
            int index = (int)value;
            SetIndex(index);
            OnSelectionIndicatorChanged?.Invoke(index);
        }

        public override void SetIndex(int index)
        {
            base.SetIndex(index);
            // Set without notify so a programmatic index change does not raise the changed event
            // again.
            _slider.SetValueWithoutNotify(index);
        }
    }
}
