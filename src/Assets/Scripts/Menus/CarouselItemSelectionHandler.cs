/*
 * Receives the carousel item chosen when a CarouselSelectable is interacted with.
 */
using UnityEngine;
using Norvonor.LPEngine.UI;

namespace Norvonor.LPEngine.MVC
{
	public abstract class CarouselItemSelectionHandler: MonoBehaviour
	{
		public abstract void HandleSelection( CarouselItem selectedItem );
	}
}
