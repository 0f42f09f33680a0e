/*
 * Shows its GameObject only while its position lies inside an InBoundsUpdater's box, registering
 * itself with the first updater found.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Highway
{
    public class InBoundsObject : MonoBehaviour
    {
        void Awake()
        {
            // Only the first InBoundsUpdater found registers this object; without one the object
            // is never toggled.
            InBoundsUpdater ibu = FindObjectOfType<InBoundsUpdater>();
            if (ibu != null)
            {
                ibu.AddInBoundsObj(this);
                // Sets the initial active state right away so the object does not show for a frame
                // outside the box.
                gameObject.SetActive(ibu.InBounds(this));
            }
        }

        public void UpdateBounds(Bounds bounds)
        {
            bool newState = bounds.Contains(transform.position);
            gameObject.SetActive(newState);
        }
    }
}
