/*
 * Looks up a music object by key and passes its transform to FollowPlayerWithOffsetObject.Create.
 * A missing music manager or a null lookup makes it do nothing.
 */
using UnityEngine;
using Norvonor.LPEngine.Sounds;

namespace Norvonor.LPEngine.Actions
{
    public class LockMusicObjectToListenerAction : BaseAction
    {
        [KeyedStringDropdown(typeof(BaseMusicObject))]
        [SerializeField]
        private string _key;

        public override void DoAction()
        {
            if (GameManager.MUSIC == null)
            {
                return;
            }

            var clip = GameManager.MUSIC.GetMusicObject(_key);
            if (clip != null)
            {
                FollowPlayerWithOffsetObject.Create(clip.transform);
            }
        }
    }
}
