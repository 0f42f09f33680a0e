/*
 * On Awake, turns on ambient animation for the Interactable on the same GameObject; does nothing
 * when there is none.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Interactables
{
    public class AllowAmbientAnimationInteractableModifier : MonoBehaviour
    {
        private void Awake()
        {
            var interactable = GetComponent<Interactable>();

            if ( interactable != null )
            {
                interactable.AllowAmbientAnimation = true;
            }
        }
    }
}
