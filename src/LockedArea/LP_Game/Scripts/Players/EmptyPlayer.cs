/*
 * Player without motion or art: each unpaused frame, an interact press goes straight to the
 * interactor, moving only sets the transform, and copying another player's state does nothing.
 */
using Norvonor.LPEngine.Interactables;
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public class EmptyPlayer : BasePlayer
    {
        [SerializeField]
        private Interactor _interactor;

        private void Update()
        {
            if (GameManager.PAUSE.IsPaused()) return;
            if (GameManager.INPUT.GetInteractDown())
            {
                _interactor.Interact();
            }
        }

        public override void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            transform.position = position;
            transform.rotation = rotation;
        }

        public override void CopyPlayerState(BasePlayer player) { }
    }
}
