using UnityEngine;

namespace Norvonor.LPEngine.Npcs.Birds
{
	/// <summary>
	/// Animates a bird from the state its controller hands in.
	/// </summary>
	public abstract class BaseBirdAnimationController : MonoBehaviour
	{
		/// <summary>
		/// Initialize the animation with the bird's starting state.
		/// </summary>
		/// <param name="state">The state of the bird.</param>
		public abstract void Init(BirdState state);

		/// <summary>
		/// Called when the bird's state changes.
		/// </summary>
		/// <param name="state">The new state of the bird.</param>
		public abstract void OnStateChange(BirdState state);
	}
}
