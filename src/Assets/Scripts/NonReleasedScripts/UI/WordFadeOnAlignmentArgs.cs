using Norvonor.LPEngine.Interactables;
using TMPro;
using UnityEngine;

namespace Norvonor.LPEngine.UI
{
	/// <summary>
	/// Defines a word fade on alignment override handler for output.
	/// </summary>
	public class WordFadeOnAlignmentArgs : MonoBehaviour, ITextDisplayHandlerArgsProvider
	{
		/// <summary>
		/// The alignment.
		/// </summary>
		[SerializeField] TextAlignmentOptions _alignment;

		/// <summary>
		/// Alignment property.
		/// </summary>
		public TextAlignmentOptions Alignment => _alignment;

		/// <inheritdoc />
		public string GetArgs()
		{
			// The alignment is carried by the Alignment property, not the string. The key routes
			// the text to FadeOnTextDisplayHandler.
			return "";
		}

		/// <summary>
		/// OverrideTextDisplayKey property.
		/// </summary>
		public string OverrideTextDisplayKey => FadeOnTextDisplayHandler.KEY;
	}
}
