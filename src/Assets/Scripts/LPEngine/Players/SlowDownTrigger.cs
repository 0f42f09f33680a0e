/*
 * Applies a speed modifier to any ISlowdownable that enters this trigger and resets it to 1 when
 * it leaves. When _requiredTag is set, colliders without that tag are ignored on both enter and
 * exit.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public class SlowDownTrigger : MonoBehaviour
    {
        [SerializeField] private float  _slowDownMod = 1f;
        [Header ("OPTIONAL")]
        [SerializeField] private string _requiredTag;

        private void OnTriggerEnter( Collider other )
        {
            if ( !string.IsNullOrEmpty( _requiredTag ) && !other.CompareTag(_requiredTag) )
                return;

            // Only components on the collider's own GameObject are found, not those on its
            // parents.
            var slowDownableObject = other.GetComponent< ISlowdownable >();

            if ( slowDownableObject != null )
            {
                slowDownableObject.SetSlowdownModifier( _slowDownMod );
            }
        }

        private void OnTriggerExit( Collider other )
        {
            if ( !string.IsNullOrEmpty( _requiredTag ) && !other.CompareTag( _requiredTag ) )
                return;

            var slowDownableObject = other.GetComponent< ISlowdownable >();

            if ( slowDownableObject != null )
            {
                // Sets full speed on exit, whatever value was in place before entering.
                slowDownableObject.SetSlowdownModifier( 1f );
            }
        }
    }
}
