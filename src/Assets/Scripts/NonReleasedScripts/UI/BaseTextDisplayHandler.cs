using Norvonor.LPEngine.Interactables;
using UnityEngine;

namespace Norvonor.LPEngine.UI
{
	/// <summary>
	/// Defines a mechanism for displaying text using a specific instance or
	/// form, i.e. writing, typing, fading.
	/// </summary>
	public abstract class BaseTextDisplayHandler : MonoBehaviour, IKeyed
	{
		/// <summary>
		/// Initialize the handler.
		/// </summary>
		public virtual void Init()
		{
			// Nothing to really do for base handler, implement as virtual
		}
		
		/// <summary>
		/// Set the text color.
		/// </summary>
		/// <param name="color">The color to set the text to.</param>
		public abstract void SetColor(Color color);

		/// <summary>
		/// IsShowing property.
		/// </summary>
		public abstract bool IsShowing { get; }

		/// <summary>
		/// Show text with the specified text and arguments provider.
		/// </summary>
		/// <param name="text">The text to show.</param>
		/// <param name="args">Any additional arguments to apply.</param>
		public abstract void DoShow(string text, ITextDisplayHandlerArgsProvider args);

		/// <summary>
		/// Hides the text.
		/// </summary>
		public abstract void DoHide();

		/// <summary>
		/// Key property.
		/// </summary>
		public abstract string Key { get; }
	}
}
