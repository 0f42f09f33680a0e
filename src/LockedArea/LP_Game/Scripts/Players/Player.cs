/*
 * Drives the player each frame by passing one state object through the motor and then the art, and
 * lets another Player hand over its state. Teleporting disables the CharacterController around the
 * move and then notifies listeners.
 */
using Norvonor.LPEngine.SceneState;
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public class Player : BasePlayer
    {
        [SerializeField]
        private BasePlayerMotor  _motor;
        [SerializeField]
        private PlayerArt        _art;
        
        private PlayerStateObj _state = new PlayerStateObj();

        private System.Action<Vector3, Quaternion> _onPositionAndRotationSet;
        public System.Action<Vector3, Quaternion> OnPositionAndRotationSet
        {
            get => _onPositionAndRotationSet;
            set => _onPositionAndRotationSet = value;
        }

        public override void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            // The controller is switched off because an enabled CharacterController can override a
            // direct change to transform.position.
            var shouldDisableCollider = _motor != null && _motor.Controller;
            if (shouldDisableCollider)
            {
                _motor.Controller.enabled = false;
            }
            transform.rotation = rotation;
            transform.position = position;
            if (shouldDisableCollider)
            {
                _motor.Controller.enabled = true;
            }
            _onPositionAndRotationSet?.Invoke(position, rotation);
        }

        public override void CopyPlayerState(BasePlayer player)
        {
            if (player != null && player is Player pl)
            {
                if (pl != null && pl._state != null)
                {
                    // The state object is shared with the other player rather than cloned, and the
                    // motor reloads from it.
                    _state = pl._state;
                    _motor.LoadPlayerStateObj(_state);
                }
            }
        }
        
        private void Update()
        {
            // Order matters: the art stage must see the state after the motor has updated it this
            // frame.
            _state = _motor.ProcessState(_state);
            _state = _art.ProcessState(_state);
        }
    }
}
