/*
 * Ambient animation that fires one animator trigger and blocks further ambient animations for a
 * fixed length in seconds.
 */
using System.Collections;
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
	public class TriggerAmbientPlayerAnimationController : WithAmbientPlayerAnimationController
	{
		[SerializeField]
		private string _triggerName;

		[SerializeField]
		private float _animationLength = 1f;

		private bool _inAnimation;

		protected override void PlayAmbientAnimation(PlayerStateObj obj)
		{
			if (!_inAnimation)
			{
				StartCoroutine(C_DoTrigger());
			}
		}

		private IEnumerator C_DoTrigger()
		{
			// The flag is set before the trigger, so another interact press within that window is
			// ignored.
			_inAnimation = true;
			_animator.SetTrigger(_triggerName);
			yield return new WaitForSeconds(_animationLength);
			_inAnimation = false;
		}

		protected override bool CanPlayAmbientAnimation()
		{
			return !_inAnimation;
		}
	}
}
