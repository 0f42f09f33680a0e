/*
 * Activates its own GameObject when all parameters resolve and deactivates it otherwise. It stays
 * subscribed while inactive, so it can turn itself back on.
 */
using UnityEngine;

namespace Norvonor.LPEngine.SceneState
{
    public class OnOffSceneStateObject : BaseSceneStateObject
    {
        protected override void DoOnParametersResolved()
        {
            gameObject.SetActive(true);
        }

        protected override void DoOnParametersUnresolved()
        {
            gameObject.SetActive(false);
        }
    }
}
