/*
 * Turns each processed player state into animator parameters and the figure's facing, applied to
 * the animator's parent transform. A quick turn interpolates its yaw by the state's progress;
 * otherwise clear forward or backward input faces it toward or away, and sideways input held long
 * enough resets it forward.
 */
using Norvonor.LPEngine.Utilities;
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public class PlayerAnimationController : BasePlayerAnimationController
    {
        private static readonly int _isMoving       = Animator.StringToHash(IS_MOVING_PARAM_NAME);
        private static readonly int _walkAnimSpeed  = Animator.StringToHash(WALK_ANIM_SPEED_PARAM_NAME);
        
        private const           string IS_MOVING_PARAM_NAME       = "isMoving";
        private const           string WALK_ANIM_SPEED_PARAM_NAME = "walkAnimationSpeed";
        private const           float  MOVEMENT_DEADZONE          = 0.2f;

		/// <summary>
		/// Seconds of sideways-only input before the facing resets forward.
		/// </summary>
		private float _horizontalFlipThreshold = 0.75f;

		/// <summary>
		/// After a quick turn ends, backward input keeps facing forward for this many seconds.
		/// </summary>
		private float _postQuickTurnDelay = 0.25f;

		private float	_horizontalMovementTimer;
		protected bool	_isFlipped;

		protected bool	_inQuickTurn;
		private float	_quickTurnStartRot;
		private float	_quickTurnGoalRot;

		private float _postQuickTurnDelayTimer;

		public override void StateProcessed(PlayerStateObj obj)
		{
			HandleTurnaround(obj);

            var isMoving = obj.LateralSpeed > MOVEMENT_DEADZONE;
            _animator.SetBool(_isMoving, isMoving);
            // Sprinting doubles the walk speed parameter before the state's modifier scales it;
            // e.g. sprinting with 0.5 gives 1.
            float mod = obj.IsSprinting ? 2 : 1;
            mod *= obj.AnimationSpeedMod;
            _animator.SetFloat(_walkAnimSpeed, mod);
		}

		protected virtual void HandleTurnaround(PlayerStateObj obj)
		{
			float y = obj.InputDirection.y;
			float x = obj.InputDirection.x;
			if (obj.QuickTurnFlag)
			{
				var trans = _animator.transform.parent;
				if (!_inQuickTurn)
				{
					_quickTurnStartRot = trans.localRotation.eulerAngles.y;
					// The start yaw comes from eulerAngles, so 180 for a flipped figure; beyond 5
					// degrees it turns toward 360 or 0 by direction, otherwise it stays put.
					if (_quickTurnStartRot.Abs() > 5f)
					{
						_quickTurnGoalRot = obj.QuickTurnDirection < 0 ? 360 : 0;
					}
					else
					{
						_quickTurnGoalRot = _quickTurnStartRot;
					}
					_inQuickTurn = true;
					_postQuickTurnDelayTimer = 0f;
				}
				var newY = Mathf.Lerp(_quickTurnStartRot, _quickTurnGoalRot, obj.QuickTurnT);
				var quat = Quaternion.Euler(0f, newY, 0f);
				trans.localRotation = quat;
				// At full progress the figure counts as facing forward, even when the yaw ends at
				// 360 rather than 0.
				if (obj.QuickTurnT >= 1f)
				{
					_isFlipped = false;
				}
			}
			else
			{
				_inQuickTurn = false;
				_postQuickTurnDelayTimer += Time.deltaTime;
				if (y.Abs() > PlayerAnimationController.MOVEMENT_DEADZONE)
				{
					// Past the deadzone, y > -0.2 means forward input; backward input flips the
					// figure 180 only once the post-quick-turn delay has run out.
					bool faceForward = y > -0.2f || _postQuickTurnDelayTimer < _postQuickTurnDelay;
					_isFlipped = !faceForward;
					Quaternion quaternion = faceForward ? Quaternion.identity : Quaternion.Euler(0f, 180f, 0f);
					var trans = _animator.transform.parent;
					if (trans != null)
					{
						trans.localRotation = quaternion;
					}
					this._horizontalMovementTimer = 0f;
				}
				else if (x.Abs() > 0.3f)
				{
					_horizontalMovementTimer += Time.deltaTime;
					if (_horizontalMovementTimer > _horizontalFlipThreshold)
					{
                        var trans = _animator.transform.parent;
                        if (trans != null)
						{
							_isFlipped = false;
                            trans.localRotation = Quaternion.identity;
						}
					}
				}
				else
				{
					_horizontalMovementTimer = 0f;
				}
			}
		}
	}
}
