/*
 * Contract for per-frame show and hide animations: Show and Hide return true when finished, and
 * Init and Clear reset the element.
 */
using UnityEngine;

namespace Norvonor.LPEngine.UI
{
    public abstract class ShowAndHideElement : MonoBehaviour
    {
        public abstract void Init();
        public abstract bool Show();
        public abstract bool Hide();
        public abstract void Clear();
    }
}
