/*
 * Saves the name of the scene that holds this object as the current level.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class SaveCurrentLevelAction : BaseAction
    {
        public override void DoAction()
        {
            string sceneName = gameObject.scene.name;
            GameManager.GAME.SaveCurrentLevel(sceneName);
        }
    }
}
