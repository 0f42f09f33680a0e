/*
 * Decides which selectable a view focuses first, and can remember the last selection through
 * OnSelectableUpdated. Providers differ in whether they ignore that callback, keep an override, or
 * fall back to a priority list of objects active in the hierarchy.
 */
using UnityEngine;

namespace Norvonor.LPEngine.MVC
{
	public abstract class BaseStartSelectableProvider: MonoBehaviour
	{
		public abstract BaseViewSelectable StartSelectable { get; }

		public abstract void OnSelectableUpdated( BaseViewSelectable selectable );
	}

	/// <summary>
	/// Returns the saved selectable while its GameObject is active in the hierarchy, otherwise the
	/// first active one from the priority queue.
	/// </summary>
	public class PriorityDefaultSavedSelectableProvider : PriorityStartSelectableProvider
	{
		BaseViewSelectable _savedSelectable;

		public override BaseViewSelectable StartSelectable 
		{
			get => GetSelectable(); 
		}

		private BaseViewSelectable GetSelectable()
		{
			if ( _savedSelectable != null && _savedSelectable.gameObject.activeInHierarchy )
			{
				return _savedSelectable;
			}
			else
			{
				return base.StartSelectable;
			}
		}

		
		public override void OnSelectableUpdated( BaseViewSelectable selectable )
		{
			_savedSelectable = selectable;
		}
	}

	public class PriorityStartSelectableProvider: BaseStartSelectableProvider
	{
		[SerializeField]
		private BaseViewSelectable[] _selectableQueue;

		public override BaseViewSelectable StartSelectable 
		{
			get => GetPrioritySelectable(); 
		}

		/// <summary>
		/// Walks the array in order and returns the first active entry, or null when none is active
		/// or the array is empty.
		/// </summary>
		protected BaseViewSelectable GetPrioritySelectable()
		{
			foreach ( BaseViewSelectable selectable in _selectableQueue )
			{
				if ( selectable.gameObject.activeInHierarchy )
				{
					return selectable;
				}
			}
			return null;
		}
		
		public override void OnSelectableUpdated( BaseViewSelectable selectable ) {}
	}

	/// <summary>
	/// Unlike the priority variant, the saved override is returned even if its object is inactive;
	/// passing null restores the default.
	/// </summary>
	public class SavedStartSelectableProvider: BaseStartSelectableProvider
	{
		[SerializeField]
		private BaseViewSelectable _defaultSelectable;

		private BaseViewSelectable _overrideSelectable;

		public override BaseViewSelectable StartSelectable 
		{
			get  
			{
				if ( _overrideSelectable != null )
				{
					return _overrideSelectable;
				}
				else
				{
					return _defaultSelectable;
				}
			}
		}

		
		public override void OnSelectableUpdated( BaseViewSelectable selectable )
		{
			_overrideSelectable = selectable;
		}
	}

	public class StartSelectableProvider: BaseStartSelectableProvider
	{
		[SerializeField]
		private BaseViewSelectable _startSelectable;

		public override BaseViewSelectable StartSelectable => _startSelectable;
		
		public override void OnSelectableUpdated( BaseViewSelectable selectable ) {}
	}
}
