/*
 * Shows a two-state switch by activating one of two objects and, when a scene state key is set,
 * mirrors its value into SceneStateManager. The stored value is reread on enable and on select, so
 * changes made elsewhere appear before the player edits it.
 */
using Norvonor.LPEngine.Inputs;
using Norvonor.LPEngine.SceneState;
using UnityEngine;

namespace Norvonor.LPEngine.MVC
{
	public class ToggleSwitchSelectable: BaseViewSelectable
	{
		[SerializeField]
		private GameObject _toggleObjTrue;
		[SerializeField]
		private GameObject _toggleObjFalse;

		[Header("Optional:")]
		[KeyedStringDropdown(	typeof( SceneStateObjectParameter<bool> ),
								typeof( SceneStateActionParameter<bool> ) )]
		[SerializeField]
		private string _sceneStateBoolKey;
		[SerializeField]
		private bool _invertDirection;

		bool _isToggled = false;

		private void OnEnable()
		{
			if ( !string.IsNullOrEmpty( _sceneStateBoolKey ) && SceneStateManager.Instance != null )
			{
				_isToggled = SceneStateManager.Instance.GetValue<bool>( _sceneStateBoolKey );
			}

			SetToggled( _isToggled );
		}

		public override void OnSelect()
		{
			base.OnSelect();

			if ( !string.IsNullOrEmpty( _sceneStateBoolKey ) && SceneStateManager.Instance != null )
			{
				_isToggled = SceneStateManager.Instance.GetValue<bool>( _sceneStateBoolKey );
			}

			SetToggled( _isToggled );
		}

		/// <summary>
		/// Writes the scene state before swapping the objects, so every change through this method
		/// is saved.
		/// </summary>
		private void SetToggled( bool isToggled )
		{
			_isToggled = isToggled;

			if ( !string.IsNullOrEmpty( _sceneStateBoolKey ) && SceneStateManager.Instance != null )
			{
				SceneStateManager.Instance.SetValue( _sceneStateBoolKey, _isToggled );
			}

			_toggleObjTrue.SetActive( isToggled );
			_toggleObjFalse.SetActive( !isToggled );
		}

		/// <summary>
		/// Base navigation runs first and ends the update when it reports a new selection. Right
		/// sets true and left false, reversed by _invertDirection; up and down are ignored, and a
		/// toggle still returns false.
		/// </summary>
		public override bool OnSelectedUpdate( out BaseViewSelectable newSelection )
		{
			if ( base.OnSelectedUpdate( out newSelection ) )
			{
				return true;
			}

			if ( GameManager.INPUT.GetMenuNav( out int dir ) )
			{
				if ( dir == (int)BaseInputManager.NavDirections.Right )
				{
					SetToggled( !_invertDirection );
				}
				else if ( dir == (int)BaseInputManager.NavDirections.Left )
				{
					SetToggled( _invertDirection );
				}
			}

			return false;
		}
		public override bool OnInteract()
		{
			SetToggled( !_isToggled );
			return true;
		}
	}
}
