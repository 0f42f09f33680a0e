/*
 * Maps each of four navigation directions to one fixed neighbouring selectable, read fresh from
 * input on every call.
 */
using UnityEngine;

namespace Norvonor.LPEngine.MVC
{
    public class DirectConnectionsProvider : ConnectionsProvider
    {
        [SerializeField] private BaseViewSelectable _upConnection;
        [SerializeField] private BaseViewSelectable _rightConnection;
        [SerializeField] private BaseViewSelectable _downConnection;
        [SerializeField] private BaseViewSelectable _leftConnection;

        public override bool OnSelectedUpdate(int menuNav, out BaseViewSelectable newSelection)
        {
            newSelection = null;
            // The menuNav argument is not used; the direction comes from the input manager.
            if (GameManager.INPUT.GetMenuNav(out int nav))
            {
                // Order matches the nav index: 0 up, 1 right, 2 down, 3 left; for example, nav 2
                // picks _downConnection.
                BaseViewSelectable[] connections = new BaseViewSelectable[]
                {
                    _upConnection,
                    _rightConnection,
                    _downConnection,
                    _leftConnection,
                };

                if (nav >= 0 && nav < connections.Length)
                {
                    newSelection = connections[nav];
                }
            }
            // An empty slot, an out-of-range direction or no input all give false; IsSelectable is
            // not checked here.
            return newSelection != null;
        }
    }
}
