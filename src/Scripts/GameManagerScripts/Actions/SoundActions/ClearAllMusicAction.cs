/*
 * Fades out all music over the given duration, and skips this when no music manager exists.
 */
using UnityEngine;
using Norvonor.LPEngine.Sounds;

namespace Norvonor.LPEngine.Actions
{
    public class ClearAllMusicAction : BaseAction
    {
        [SerializeField]
        private float fadeDuration;

        public override void DoAction()
        {
            if (GameManager.MUSIC != null)
            {
                GameManager.MUSIC.ClearAllMusic(fadeDuration);
            }
        }
    }
}
