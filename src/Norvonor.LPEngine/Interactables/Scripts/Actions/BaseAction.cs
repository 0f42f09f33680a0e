/*
 * Defines the action components that interactables and other actions call: the parameterless
 * BaseAction, and a generic BaseAction<T> with bool, float and int variants that take a value. The
 * option-setter actions pass their value to the options manager under a key chosen in the
 * inspector. The two camera actions change the player's camera only when both a player and its
 * camera exist.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public abstract class BaseAction<T> : MonoBehaviour
    {
        public abstract void DoAction(T value);
    }

    public abstract class BoolAction : BaseAction<bool> { }

    public abstract class FloatAction : BaseAction<float> { }

    public abstract class IntAction : BaseAction<int> { }

    public class FloatOptionSetterAction : FloatAction
    {
        [SerializeField]
        private Options.OptionsManager.OptionKey _key;

        public override void DoAction(float value)
        {
            Options.OptionsManager.Instance.SetOptionValue(_key, value);
        }
    }

    public class BoolOptionSetterAction : BoolAction
    {
        [SerializeField]
        private Options.OptionsManager.OptionKey _key;

        public override void DoAction(bool value)
        {
            // The bool is written as a float option, so true becomes 1 and false becomes 0.
            Options.OptionsManager.Instance.SetOptionValue(_key, value ? 1f : 0f);
        }
    }

    public class IntOptionSetterAction : IntAction
    {
        [SerializeField]
        private Options.OptionsManager.OptionKey _key;

        public override void DoAction(int value)
        {
            Options.OptionsManager.Instance.SetOptionValue(_key, value);
        }
    }

    public abstract class BaseAction : MonoBehaviour
    {
        public abstract void DoAction();
    }

    public class SetCameraOverrideSetup : BaseAction
    {
        [SerializeField]
        private bool _shouldOverride;

        public override void DoAction()
        {
            if (GameManager.PLAYER != null && GameManager.PLAYER.Camera != null)
            {
                GameManager.PLAYER.Camera.SetOverrideCameraSetUp(_shouldOverride);
            }
        }
    }

    public class SetCameraTurnOffsetAction : BaseAction
    {
        [SerializeField]
        private Vector3 _axis = Vector3.up;
        [SerializeField] private float _rotationOffsetSpeed = 0.5f;
        [SerializeField] float _turnOffsetDegrees;
        [SerializeField] LockState _lockState;

        /// <summary>
        /// Every instance of this action uses this same key for both lock and unlock calls.
        /// </summary>
        private const string LOCK_KEY = "SCTOA_LOCK";

        public override void DoAction()
        {
            Cameras.ITurnableCamera turnableCamera = GameManager.PLAYER != null ? GameManager.PLAYER.Camera as Cameras.ITurnableCamera : null;
            if (turnableCamera == null) { return; }
            
            // Order matters here. UNLOCK is applied before the new speed and offset are sent, and
            // LOCK only after them. NONE sends the speed and offset without touching the lock.
            if (_lockState == LockState.UNLOCK)
                turnableCamera.UnlockTurnableCamera(LOCK_KEY);
                
            turnableCamera.SetCameraRotationSpeed(_rotationOffsetSpeed);
            turnableCamera.SetCameraRotationOffset(_turnOffsetDegrees, _axis);

            if (_lockState == LockState.LOCK)
                turnableCamera.LockTurnableCamera(LOCK_KEY);
        }

        public enum LockState{
            NONE,
            LOCK,
            UNLOCK
        }
    }
}
