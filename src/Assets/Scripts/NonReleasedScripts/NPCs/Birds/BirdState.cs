using UnityEngine;

namespace Norvonor.LPEngine.Npcs.Birds
{
	/// <summary>
	/// The state of a bird handed to its animation controller.
	/// </summary>
	public class BirdState
	{
		public enum State
		{
			Idle,
			Flying,
		}

		public State CurrentState;
		public Vector3 MovementDirection;
	}
}
