/*
 * Places the player at the loading spot chosen by key. It logs a warning when the spot manager,
 * the player manager or the keyed spot is missing.
 */
using UnityEngine;
using Norvonor.LPEngine.Players;

namespace Norvonor.LPEngine.Actions
{
    public class SendPlayerToLoadingSpotAction : BaseAction
    {
        [KeyedStringDropdown(typeof(BasePlayerLoadingSpot))]
        [SerializeField]
        private string _loadingSpotKey;

        public override void DoAction()
        {
            if (GameManager.LOADINGSPOT != null && GameManager.PLAYER != null)
            {
                // A null result is treated as an unknown key and logged with that key.
                BasePlayerLoadingSpot loadingSpot = GameManager.LOADINGSPOT.GetLoadingSpot(_loadingSpotKey);

                if (loadingSpot != null)
                {
                    loadingSpot.LoadInPlayer(GameManager.PLAYER);
                }
                else
                {
                    Debug.LogWarning("Spot not found with key: " + _loadingSpotKey);
                }
            }
            else
            {
                Debug.LogWarning("Couldn't find loading spot manager or player");
            }
        }
    }
}
