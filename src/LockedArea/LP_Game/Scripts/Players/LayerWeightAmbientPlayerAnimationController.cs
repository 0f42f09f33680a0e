/*
 * Ambient animation that sets one animator layer's weight to 1 for a fixed time and then back to
 * 0, refusing new requests until it finishes.
 */
using System.Collections;
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
	public class LayerWeightAmbientPlayerAnimationController : WithAmbientPlayerAnimationController
	{
		[SerializeField]
		private int _layer = 1;

		[SerializeField]
		private float _overrideTime = 1f;

		private bool _inAnimation;
		public bool InAnimation => _inAnimation;

		protected override void PlayAmbientAnimation(PlayerStateObj obj)
		{
			if (!_inAnimation)
			{
				StartCoroutine(C_OverrideLayerWeight());
			}
		}

		private IEnumerator C_OverrideLayerWeight()
		{
			_inAnimation = true;
			_animator.SetLayerWeight(_layer, 1f);
			// WaitForSeconds uses scaled time, so a zero time scale would stretch the override.
			yield return new WaitForSeconds(_overrideTime);
			_animator.SetLayerWeight(_layer, 0f);
			_inAnimation = false;
		}

		protected override bool CanPlayAmbientAnimation()
		{
			return !_inAnimation;
		}
	}
}
