/*
 * Picks the next selectable from an ordered list of direction and target pairs, so several
 * fallbacks can be given for one direction.
 */
using System;
using UnityEngine;

namespace Norvonor.LPEngine.MVC
{
    public class OrderedConnectionsProvider : ConnectionsProvider
    {
        [SerializeField] private DirectionalConnection[] _connections;

        public override bool OnSelectedUpdate(int menuNav, out BaseViewSelectable newSelection)
        {
            if (GameManager.INPUT.GetMenuNav(out int nav))
            {
                for (int i = 0; i < _connections.Length; i++)
                {
                    // The first entry whose direction matches and whose target is selectable wins.
                    // For example, with two up entries where the first target is inactive, the
                    // second is chosen.
                    if (_connections[i].Direction == nav && _connections[i].Connection.IsSelectable())
                    {
                        newSelection = _connections[i].Connection;
                        return true;
                    }
                }
            }
            newSelection = null;
            return false;
        }

        [Serializable]
        public class DirectionalConnection
        {
            [Tooltip("0 = up / 1 = right / 2 = down / 3 = left")]
            public int Direction;
            public BaseViewSelectable Connection;
        }
    }
}
