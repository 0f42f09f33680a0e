using UnityEngine;

namespace Norvonor.LPEngine.UI
{
	/// <summary>
	/// Defines mandatory functions of a carousel item in a ui carousel.
	/// </summary>
	public abstract class CarouselItem : MonoBehaviour
	{
		/// <summary>
		/// Item index property.
		/// </summary>
		public abstract int ItemIndex { get; }
		
		/// <summary>
		/// Container rect property.
		/// </summary>
		public abstract RectTransform ContainerRect { get; }

		/// <summary>
		/// Update the item presentation with the information provided in the items index.
		/// </summary>
		/// <param name="itemIndex">The item index to retrieve information from.</param>
		public abstract void UpdateInformation(int itemIndex);

		/// <summary>
		/// Gets the total count of items available in the carousel.
		/// </summary>
		public abstract int GetItemCount();

		/// <summary>
		/// Update the item based on a given interpolation amount, current index, and direction.
		/// </summary>
		/// <param name="t">The interpolation amount.</param>
		/// <param name="direction">Forward or backwards direction</param>
		/// <param name="currentIndex">The current selection index.</param>
		public abstract void UpdateIndexPosition(float t, int currentIndex, int direction);
	}
}
