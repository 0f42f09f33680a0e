/*
 * Adds mirroring to the turnaround: when the base marks the figure flipped and no quick turn runs,
 * the object's x scale becomes -1.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
	public class PlayerAnimationControllerMirroredTurnaround : PlayerAnimationController
	{
		private Vector3 _flippedScale = new Vector3(-1f, 1f, 1f);

		protected override void HandleTurnaround(PlayerStateObj obj)
		{
			base.HandleTurnaround(obj);
			transform.localScale = !_isFlipped || _inQuickTurn ? Vector3.one : _flippedScale;
		}
	}
}
