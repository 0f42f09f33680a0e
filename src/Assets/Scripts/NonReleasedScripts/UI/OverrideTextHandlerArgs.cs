using Norvonor.LPEngine.Interactables;
using UnityEngine;

namespace Norvonor.LPEngine.UI
{
	/// <summary>
	/// Provides override arguments to set a specific BaseTextDisplayHandler.
	/// </summary>
	public class OverrideTextHandlerArgs : MonoBehaviour, ITextDisplayHandlerArgsProvider
	{
		/// <summary>
		/// The text display key.
		/// </summary>
		[KeyedStringDropdown(typeof(InteractionUI))]
		[SerializeField] string _overrideTextHandlerKey;

		/// <inheritdoc />
		public string GetArgs()
		{
			// No argument string is carried; this provider only picks a handler through
			// OverrideTextDisplayKey.
			return "";
		}

		/// <summary>
		/// OverrideTextDisplayKey property.
		/// </summary>
		public string OverrideTextDisplayKey => _overrideTextHandlerKey;
	}
}
