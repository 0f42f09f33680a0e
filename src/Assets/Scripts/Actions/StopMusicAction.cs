/*
 * Action that stops the music entry named by its key through GameManager.MUSIC, skipping when no
 * music manager is set.
 */
using Norvonor.LPEngine.Sounds;
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class StopMusicAction : BaseAction, IKeyed
    {
        /// <summary>
        /// The key is picked from a dropdown tied to PlayMusicAction and BaseMusicObject, and is
        /// exposed through IKeyed.
        /// </summary>
        [KeyedStringDropdown(typeof(PlayMusicAction), typeof(BaseMusicObject))]
        [SerializeField]
        private string _key;

        public string Key
        {
            get { return _key; }
        }

        public override void DoAction()
        {
            if (GameManager.MUSIC != null)
            {
                GameManager.MUSIC.StopMusic(_key);
            }
        }
    }
}
