/*
 * Provides interchangeable visual responses to a menu item gaining or losing selection. Each
 * provider writes a fixed selected or deselected value, so repeated calls leave the same result,
 * and order between providers matters only when two target the same property.
 * MultiSelectionEffectProvider lets one item combine several effects by forwarding to each
 * provider in array order.
 */
using UnityEngine;

namespace Norvonor.LPEngine.MVC
{
	/// <summary>
	/// Shows the assigned object only while selected.
	/// </summary>
	public class GameobjectActiveSelectionEffectProvider: SelectionEffectProvider
	{
		[SerializeField]
		private GameObject _selectionObject;

		public override void OnSelect()
		{
			_selectionObject.SetActive( true );
		}

		public override void OnDeselect()
		{
			_selectionObject.SetActive( false );
		}
	}

	/// <summary>
	/// Accepts any UI Graphic, such as Text or Image, while ImageColorSelectionEffectProvider
	/// accepts Image only.
	/// </summary>
	public class GraphicColorSelectionEffectProvider: SelectionEffectProvider
	{
		[SerializeField]
		private UnityEngine.UI.Graphic _image;

		[SerializeField]
		private Color _selectedColor = Color.white;
		[SerializeField]
		private Color _deselectedColor = Color.black;

		public override void OnSelect()
		{
			_image.color = _selectedColor;
		}

		public override void OnDeselect()
		{
			_image.color = _deselectedColor;
		}
	}
	/// <summary>
	/// Forwards select and deselect to each keyed-color graphic in array order.
	/// </summary>
	public class GroupKeyedColorSelectionEffectProvider : SelectionEffectProvider
	{
		[SerializeField]
		private Colors.SelectableKeyedColorGraphic[] _graphics;

		public override void OnSelect()
		{
			foreach ( Colors.SelectableKeyedColorGraphic graphic in _graphics )
			{
				graphic.OnSelect();
			}
		}

		public override void OnDeselect()
		{
			foreach ( Colors.SelectableKeyedColorGraphic graphic in _graphics )
			{
				graphic.OnDeselect();
			}
		}
	}

	public class ImageColorSelectionEffectProvider: SelectionEffectProvider
	{
		[SerializeField]
		private UnityEngine.UI.Image _image;

		[SerializeField]
		private Color _selectedColor = Color.white;
		[SerializeField]
		private Color _deselectedColor = Color.black;

		public override void OnSelect()
		{
			_image.color = _selectedColor;
		}

		public override void OnDeselect()
		{
			_image.color = _deselectedColor;
		}
	}

	/// <summary>
	/// Nested providers may include another multi provider; a provider listed twice receives each
	/// call twice.
	/// </summary>
	public class MultiSelectionEffectProvider: SelectionEffectProvider
	{
		[SerializeField]
		private SelectionEffectProvider[] _effectProviders;

		public override void OnSelect()
		{
			foreach ( SelectionEffectProvider provider in _effectProviders )
			{
				provider.OnSelect();
			}
		}

		public override void OnDeselect()
		{
			foreach ( SelectionEffectProvider provider in _effectProviders )
			{
				provider.OnDeselect();
			}
		}
	}

	/// <summary>
	/// Sets an absolute local position rather than adding an offset; both defaults are the origin,
	/// so nothing moves until they are set.
	/// </summary>
	public class PositionOffsetSelectionEffectProvider: SelectionEffectProvider
	{
		[SerializeField] 
		private Transform _transform;

		[SerializeField]
		private Vector3 _selectedLocalPos = Vector3.zero;
		[SerializeField]
		private Vector3 _deselectedLocalPos = Vector3.zero;

		public override void OnSelect()
		{
			_transform.localPosition = _selectedLocalPos;
		}

		public override void OnDeselect()
		{
			_transform.localPosition = _deselectedLocalPos;
		}
	}

	/// <summary>
	/// Both scales default to one, so the effect does nothing until configured.
	/// </summary>
	public class ScaleChangeSelectionEffectProvider : SelectionEffectProvider
	{
		[SerializeField]
		private Transform _scaledTransform;

		[SerializeField]
		private Vector3 _selectedScale = Vector3.one;
		[SerializeField]
		private Vector3 _deselectedScale = Vector3.one;

		public override void OnSelect()
		{
			_scaledTransform.localScale = _selectedScale;
		}

		public override void OnDeselect()
		{
			_scaledTransform.localScale = _deselectedScale;
		}
	}


	/// <summary>
	/// Base for every effect above; implementations set a state rather than animate toward it.
	/// </summary>
	public abstract class SelectionEffectProvider: MonoBehaviour
	{
		public abstract void OnSelect();
		public abstract void OnDeselect();

	}
}
