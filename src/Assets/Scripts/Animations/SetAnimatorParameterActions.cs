/*
 * Actions that set one named parameter on an Animator: the base class holds the animator and
 * parameter name, and the bool and float subclasses each write their configured value in DoAction.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions.Animations
{
    public abstract class BaseSetAnimatorParameterAction : BaseAction
    {
        [SerializeField]
        protected Animator _animator;

        [SerializeField]
        protected string _parameterName;
    }

    public class SetAniParamBoolAction : BaseSetAnimatorParameterAction
    {
        [SerializeField]
        private bool _value;

        public override void DoAction()
        {
            _animator.SetBool(_parameterName, _value);
        }
    }

    public class SetAniParamFloatAction : BaseSetAnimatorParameterAction
    {
        [SerializeField]
        private float _value;

        public override void DoAction()
        {
            _animator.SetFloat(_parameterName, _value);
        }
    }
}
