/*
 * Base for ambient animations started by the interact button when nothing else claims it. After
 * the base animation update, a press plays the subclass animation and runs the configured actions
 * only if the game is not paused, the active interactable allows it, the subclass is free, every
 * scene-state parameter is resolved and no blocking interactable has been present recently. A
 * cooldown coroutine keeps that last flag set until no interactable has been active for a short
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Interactables;
using Norvonor.LPEngine.SceneState;
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public abstract class WithAmbientPlayerAnimationController : PlayerAnimationController
    {
        [SerializeField]
        private SceneStateObjectParameter[] _parameters;

        [SerializeField]
        private Interactor _interactor;

		private const float INTERACTABLE_COOLDOWN_TIME = 0.2f;
		protected virtual float InteractableCooldownTime => INTERACTABLE_COOLDOWN_TIME;
		private float _interactableCooldownTimer = 0f;
		private bool _hasRecentInteractable = false;
		private Coroutine _cooldownCoroutine;

		[SerializeField]
		private BaseAction[] _onAmbientAnimation;

		protected override void OnEnable()
		{
			base.OnEnable();
			_interactor.OnInteractableUpdated += OnInteractableUpdated;
			_interactableCooldownTimer = 0f;
			// The cooldown also starts on enable, so a press right after enabling cannot trigger
			// an ambient animation.
			_cooldownCoroutine = StartCoroutine(C_RecentInteractableCooldown());
			if (SceneStateManager.Instance != null)
			{
				foreach (var parameter in _parameters)
				{
					parameter.SubscribeToManager(SceneStateManager.Instance);
				}
			}
		}
		
		protected override void OnDisable()
		{
			base.OnDisable();
			_interactor.OnInteractableUpdated -= OnInteractableUpdated;
			if (SceneStateManager.Instance != null)
			{
				foreach (var parameter in _parameters)
				{
					parameter.UnsubscribeToManager(SceneStateManager.Instance);
				}
			}
			if (_cooldownCoroutine != null)
			{
				StopCoroutine(_cooldownCoroutine);
				_cooldownCoroutine = null;
			}
		}

		protected abstract void PlayAmbientAnimation(PlayerStateObj obj);

		protected abstract bool CanPlayAmbientAnimation();

		public bool AmbientAnimationAvailable()
		{
			// Despite its name, this is true when no interactable is active or the active one
			// allows ambient animation.
			var hasInteractable = _interactor.ActiveInteractable == null || _interactor.ActiveInteractable.AllowAmbientAnimation;
			return !_hasRecentInteractable && hasInteractable && CanPlayAmbientAnimation() && ParametersPassed();
		}

		public override void StateProcessed(PlayerStateObj obj)
		{
            base.StateProcessed(obj);
			if (GameManager.INPUT.GetInteractDown() && !GameManager.PAUSE.IsPaused() && AmbientAnimationAvailable())
            {
                PlayAmbientAnimation(obj);
                foreach (var action in _onAmbientAnimation)
                {
                    action.DoAction();
                }
            }
		}
		
		private void OnInteractableUpdated(Interactable obj)
		{
			// Only interactables that block ambient animation restart the cooldown; resetting the
			// timer while it runs just extends it.
			if (obj != null && !obj.AllowAmbientAnimation)
			{
				_interactableCooldownTimer = 0f;
				if (_cooldownCoroutine == null)
				{
					_cooldownCoroutine = StartCoroutine(C_RecentInteractableCooldown());
				}
			}
		}

		private IEnumerator C_RecentInteractableCooldown()
		{
			_hasRecentInteractable = true;
			// Time accumulates only on frames with no active interactable, so the flag clears 0.2
			// seconds after the interactor last had one.
			while (_interactableCooldownTimer < InteractableCooldownTime)
			{
				if (_interactor.ActiveInteractable != null)
				{
					_interactableCooldownTimer = 0f;
				}
				else
				{
					_interactableCooldownTimer += Time.deltaTime;
				}
				yield return 0;
			}
			_hasRecentInteractable = false;
			// Clearing the handle lets OnInteractableUpdated start a fresh cooldown later.
			_cooldownCoroutine = null;
		}

        private bool ParametersPassed()
        {
            foreach (var param in _parameters)
            {
                if (!param.IsResolved())
                {
                    return false;
                }
            }
            return true;
        }
	}
}
