/*
 * A selectable that moves a UI slider with horizontal input while selected and reports its value;
 * the start value and later option changes come from a float option.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Norvonor.LPEngine.Options;
using Norvonor.LPEngine.Actions;

namespace Norvonor.LPEngine.MVC
{
    public class SliderSelectable : BaseViewSelectable
    {
        [SerializeField] private Slider _slider;
        [SerializeField] private float _slideSpeed;
        [SerializeField] private FloatAction _onSelectedUpdated;
        [FormerlySerializedAs("_optionValueProvider")]
        [SerializeField] private GetOption_Float GetOptionValue;

        public void OnEnable()
        {
            if (GetOptionValue != null)
            {
                _slider.value = GetOptionValue.GetOptionValue();
                GetOptionValue.OnOptionsUpdated += OptionsUpdated;
            }
        }

        private void OptionsUpdated(float obj)
        {
            _slider.value = obj;
        }

        public override bool OnInteract() => false;

        public override bool OnSelectedUpdate(out BaseViewSelectable newSelection)
        {
            float rawInput = GameManager.INPUT.GetHorizontalRaw();
            // Example: with a speed of 0.5 and the stick held fully right, the value rises 0.5 per
            // second; the Slider clamps it to its range.
            _slider.value += rawInput * _slideSpeed * Time.deltaTime;
            if (_onSelectedUpdated != null)
            {
                // Invoked every frame while selected, even when the value has not changed.
                _onSelectedUpdated.DoAction(_slider.value);
            }

            // Connections are checked after the slider moves.
            return base.OnSelectedUpdate(out newSelection);
        }
    }
}
