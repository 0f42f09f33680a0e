/*
 * Drives a carousel while its selectable is focused: horizontal input steps it, interact hands the
 * current item to a selection handler, and other navigation falls to the base selectable.
 */
using Norvonor.LPEngine.UI;
using Norvonor.LPEngine.Utilities;
using UnityEngine;

namespace Norvonor.LPEngine.MVC
{
	public class CarouselSelectable: BaseViewSelectable
	{
		[SerializeField]
		private CarouselUI _carousel;
		[SerializeField]
		private CarouselItemSelectionHandler _selectionHandler;

		private float _scrollDelayTime = 0.2f;

		private BaseView _view;

		private bool _doScroll;
		private float _scrollTimer;
		private int _previousDirection;

		public override void OnViewOpened( BaseView view )
		{
			_view = view;
			int index = GameManager.GAME.GetCurrentSceneIndex();

			_carousel.SetIndex( index );
		}

		/// <summary>
		/// Returns false when no handler is assigned, so the interaction is not consumed.
		/// </summary>
		public override bool OnInteract()
		{
			if ( _selectionHandler != null )
			{
				var currentSelection = _carousel.GetCurrentSelection();
				_selectionHandler.HandleSelection( currentSelection );
				return true;
			}
			return false;
		}

		/// <summary>
		/// A new direction moves one step at once with the slow sound. Holding past 0.2 seconds
		/// sets _doScroll, after which it moves every frame with the fast sound; releasing resets
		/// the timer, flag and direction, with 0 meaning none.
		/// </summary>
		public override bool OnSelectedUpdate( out BaseViewSelectable newSelection )
		{
			var horizontal = GameManager.INPUT.GetHorizontalRaw();
			bool inputIsNotZero = horizontal.Abs() > 0f;

			if ( inputIsNotZero )
			{
				_scrollTimer += Time.deltaTime;

				if ( _scrollTimer > _scrollDelayTime )
				{
					_doScroll = true;
				}

				int currentDir = horizontal > 0 ? 1 : -1;

				if ( currentDir != _previousDirection || _doScroll )
				{
					_previousDirection = currentDir;
					bool didMove = _carousel.MoveCarousel( currentDir );
					if ( didMove )
					{
						ContextSoundPlayer.SoundKey soundName = _doScroll ? ContextSoundPlayer.SoundKey.ScrollHorFast : ContextSoundPlayer.SoundKey.ScrollHorSlow;
						_view.Context.PlaySound( soundName );
					}
				}
			}
			else
			{
				_previousDirection = 0;
				_scrollTimer = 0f;
				_doScroll = false;
			}

			return base.OnSelectedUpdate( out newSelection );
		}
	}
}
