/*
 * Starts the keyed music at the given starting volume, and skips this when no music manager
 * exists. The key dropdown draws keys from both StopMusicAction and BaseMusicObject.
 */
using UnityEngine;
using Norvonor.LPEngine.Sounds;

namespace Norvonor.LPEngine.Actions
{
    public class PlayMusicAction : BaseAction
    {
        [KeyedStringDropdown(typeof(StopMusicAction), typeof(BaseMusicObject))]
        [SerializeField]
        private string _key;

        [SerializeField] 
        private float _startingVolume = 1f;
        
        public override void DoAction()
        {
            if (GameManager.MUSIC != null)
            {
                GameManager.MUSIC.PlayMusic(_key, _startingVolume);
            }
        }
    }
}
