/*
 * Plays one clip through the sound manager with a volume multiplier and a one-shot type, and does
 * nothing when no clip is set. The protected Clip property lets a subclass swap in a clip first.
 */
using UnityEngine;
using Norvonor.LPEngine.Sounds;

namespace Norvonor.LPEngine.Actions
{
    public class PlayOneShotSoundAction : BaseAction
    {
        [SerializeField] 
        private AudioClip _clip;
        [SerializeField]
        private BaseSoundManager.OneShotAudioType _type;
        [SerializeField]
        private float _volumeMod = 1f;

        protected AudioClip Clip { get => _clip; set => _clip = value; }

        public override void DoAction()
        {
            if (_clip != null)
            {
                BaseSoundManager.Instance.PlayOneShot(_clip, _volumeMod, _type);
            }
        }
    }
}
