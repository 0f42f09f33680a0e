/*
 * Holds something a player can interact with: a label, a list of actions run on interaction, and
 * optional actions fired when an Interactor makes this the active interactable or clears it. The
 * Interactor reference is held only between those two calls.
 */
using Norvonor.LPEngine.Actions;
using UnityEngine;

namespace Norvonor.LPEngine.Interactables
{
    public class Interactable : MonoBehaviour
    {
        [SerializeField] protected string      _interactionLabel = "Interact";
        [SerializeField] protected BaseAction[] _actions;

        [Header( "ActiveInteractable Events" )]
        [SerializeField] protected BaseAction _onSetActiveInteractable;
        [SerializeField] protected BaseAction _onClearedActiveInteractable;

        protected Interactor Interactor;
        /// <summary>
        /// Off by default; AllowAmbientAnimationInteractableModifier sets it true during Awake.
        /// </summary>
        private bool _allowAmbientAnimation = false;

        public virtual string InteractionLabel
        {
            get { return _interactionLabel; }
        }

        public bool AllowAmbientAnimation
        {
            get { return _allowAmbientAnimation; }
            set { _allowAmbientAnimation = value; }
        }

        /// <summary>
        /// The base version always allows interaction; subclasses override it to gate interaction.
        /// </summary>
        public virtual bool CanInteract()
        {
            return true;
        }

        public virtual void OnSetActiveInteractable( Interactor interactor )
        {
            Interactor = interactor;

            if ( _onSetActiveInteractable != null )
            {
                _onSetActiveInteractable.DoAction();
            }
        }

        public virtual void OnClearInteractable()
        {
            Interactor = null;

            if ( _onClearedActiveInteractable != null )
            {
                _onClearedActiveInteractable.DoAction();
            }
        }

        /// <summary>
        /// Runs each action in array order and skips null slots; an empty array does nothing.
        /// </summary>
        public virtual void Interact()
        {
            foreach ( var action in _actions )
            {
                if ( action != null )
                {
                    action.DoAction();
                }
            }
        }

        /// <summary>
        /// Uses the GameObject name so logs show which object this is.
        /// </summary>
        public override string ToString()
        {
            return gameObject.name;
        }
    }
}
