using System.Collections;
using Norvonor.LPEngine.Cameras;
using Norvonor.LPEngine.Npcs;
using Norvonor.LPEngine.Utilities;
using UnityEngine;
using UnityEngine.Serialization;

namespace Norvonor.LPEngine.Npcs.Birds
{
	/// <summary>
	/// Controls the flight and idle pausing animations of a bird using a sprite 
	/// renderer and arrays of selectable sprites.
	/// </summary>
	public class SpriteArrayBirdAnimationController : BaseBirdAnimationController
	{
		/// <summary>
		/// The sprite renderer for rendering the bird.
		/// </summary>
		[SerializeField] SpriteRenderer _renderer;
		
		/// <summary>
		/// The min and max time the bird pauses for when idle.
		/// </summary>
		[SerializeField] Vector2 _idlePauseRange;
		
		/// <summary>
		/// The sprite selection for the idle aniamations.
		/// </summary>
		[SerializeField] Sprite[] _idleSprites;
		
		
		/// <summary>
		/// The min and max time the bird holds each of the flight sprites.
		/// </summary>
		[SerializeField] Vector2 _flightAnimationRange;
		
		/// <summary>
		/// The sprite selection for flying away animations.
		/// </summary>
		[SerializeField] Sprite[] _flightAwaySprites;
		
		/// <summary>
		/// The sprite selection for flying towards animations.
		/// </summary>
		[SerializeField] Sprite[] _flightTowardSprites;

		// The previous used index in a sprite selection.
		private int _previousIndex = -1;

		// The current selection of flight sprites.
		private Sprite[] _flightSprites;

		// The current sprite selection, based on state.
		private Sprite[] _currentSprites;

		// The current animation range, based on state.
		private Vector2 _currentAnimationRange;

		// The current movement direction of the bird.
		private Vector3 _currentMovementDirection;

		// The current state of the bird.
		private BirdState.State _currentState;

		// The coroutine for the animation lifecycle.
		private Coroutine _animationCoroutine;
		/// <inheritdoc />
		public override void Init(BirdState state)
		{
			// Set the flight sprites to default as flying towards
			// since the camera will be initialized towards the bird.
			_flightSprites = _flightTowardSprites;
			// _flightSprites must be set before UpdateState, which copies that reference into
			// _currentSprites when the bird is flying; otherwise _currentSprites would be null.
			UpdateState(state.CurrentState);
			
			_animationCoroutine = StartCoroutine(C_AnimationUpdate());
		}

		/// <inheritdoc />
		public override void OnStateChange(BirdState state)
		{
			// The direction is stored even when the state is unchanged; the running coroutine
			// reads it on its next pass.
			_currentMovementDirection = state.MovementDirection;
			
			// If a new state apply changes
			if (_currentState != state.CurrentState)
			{
				// Stop the coroutine and apply new state
				StopCoroutine(_animationCoroutine);
				// Restarting the coroutine shows the new state's sprite at once instead of waiting
				// out the rest of the old pause.
				UpdateState(state.CurrentState);
				
				_animationCoroutine = StartCoroutine(C_AnimationUpdate());
			}
		}

		/// <summary>
		/// Updates the flipped state of the sprite based on the direction of the player and 
		/// selects the flight sprite state depending on if the bird is flying towards or away 
		/// from the camera.
		/// </summary>
		/// <param name="movementDirection">The current movement direction of the bird.</param>
		private void UpdateFlippedState(Vector3 movementDirection)
		{
			// initialize check requirements
			var activeCamera = CameraManager.Instance.GetActiveCamera();
			if (activeCamera == null)
			{
				// With no active camera, the flip and the chosen flight set stay as they were.
				return;
			}
			
			// Determine if flip
			var dirToCamera = _renderer.transform.position - activeCamera.transform.position;
			var angle = Vector3.SignedAngle(dirToCamera, movementDirection, Vector3.up);
			// The angle is measured around world up, so an angle of exactly 0 also counts as
			// flipped.
			var flipped = angle <= 0;
			_renderer.flipX = flipped;
			
			// Determine if flight towards or away sprites
			var dirDot = Vector2.Dot(movementDirection.XZ().normalized, dirToCamera.XZ().normalized);
			_flightSprites = dirDot > 0 ? _flightAwaySprites : _flightTowardSprites;
		}

		/// <summary>
		/// Based on the current state of the bird, updates the needed variables. 
		/// </summary>
		/// <param name="state">The new state to update.</param>
		private void UpdateState(BirdState.State state)
		{
			_currentState = state;
			switch (state)
			{
				case BirdState.State.Idle:
					_currentSprites = _idleSprites;
					_currentAnimationRange = _idlePauseRange;
					break;
				case BirdState.State.Flying:
					_currentSprites = _flightSprites;
					_currentAnimationRange = _flightAnimationRange;
					break;
			}
		}

		/// <summary>
		/// Selects and updates the active sprite with the given sprite array.
		/// </summary>
		/// <param name="sprites">The array of sprites to select an active sprite from.</param>
		private void UpdateSprites(Sprite[] sprites)
		{
			// The same _previousIndex is shared by every sprite array, so it carries over between
			// idle and flight selections.
			var selection = sprites.GetRandomSelection(ref _previousIndex);
			_renderer.sprite = selection;
		}

		/// <summary>
		/// Selects actives sprites and updates animation timing.
		/// </summary>
		/// <returns>IEnumerator animation lifecycle</returns>
		private IEnumerator C_AnimationUpdate()
		{
			// Loop the animation
			while (true)
			{
				// Select the sprites and update based on direction
				UpdateSprites(_currentSprites);
				// The sprite is picked before the flight set may be swapped here, and UpdateState
				// copies the swap in afterwards. A toward/away change therefore shows from the
				// next pass.
				UpdateFlippedState(_currentMovementDirection);
				
				// Update the state to change selection and timing
				// from idle to flying and vice versa
				UpdateState(_currentState);
				
				// Wait for a random time within the range
				var pauseTime = _currentAnimationRange.GetRandomBetween();
				yield return new WaitForSeconds(pauseTime);

				// Loop
				yield return 0;
			}
		}
	}
}
