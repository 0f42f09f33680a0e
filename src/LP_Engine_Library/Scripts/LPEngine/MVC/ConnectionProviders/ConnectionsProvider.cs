/*
 * Base for components that choose the next selectable from navigation input.
 */
using UnityEngine;

namespace Norvonor.LPEngine.MVC
{
    public abstract class ConnectionsProvider : MonoBehaviour
    {
        public abstract bool OnSelectedUpdate(int menuNav, out BaseViewSelectable newSelection);
    }
}
