/*
 * Fades the keyed music to a level over a duration. Its completion callback then runs an optional
 * follow-up action and, if flagged, stops that music. Nothing happens without a music manager.
 */
using UnityEngine;
using Norvonor.LPEngine.Sounds;

namespace Norvonor.LPEngine.Actions
{
    public class SetMusicVolumeAction : BaseAction
    {
        [KeyedStringDropdown(typeof(BaseMusicObject), typeof(PlayMusicAction))]
        [SerializeField]
        private string _key;
        [SerializeField]
        private float _level = 1f;
        [SerializeField]
        private float _duration = 1f;
        [SerializeField]
        private bool _destroyOnComplete;
        [Header("Optional")]
        [SerializeField]
        private BaseAction _onVolumeSetComplete;

        public override void DoAction()
        {
            if (GameManager.MUSIC != null)
            {
                GameManager.MUSIC.SetVolume(_key, _level, _duration, OnVolumeSetComplete);
            }
        }

        private void OnVolumeSetComplete()
        {
            if (_onVolumeSetComplete != null)
            {
                _onVolumeSetComplete.DoAction();
            }

            // The music manager is checked again because this callback runs only after the fade
            // has finished.
            if (GameManager.MUSIC != null && _destroyOnComplete)
            {
                GameManager.MUSIC.StopMusic(_key);
            }
        }
    }
}
