/*
 * Plays the menu sounds of a context. Each SoundKey maps to a serialized clip and volume, played
 * as a one-shot on a UI audio source obtained from the sound manager.
 */
using System;
using UnityEngine;
using Norvonor.LPEngine.Sounds;

namespace Norvonor.LPEngine.MVC
{
    public class ContextSoundPlayer : MonoBehaviour
    {
        public enum SoundKey
        {
            None,
            Select,
            Cancel,
            Move,
            CarouselClick,
            CarouselSlide,
            ScrollHorFast,
            ScrollHorSlow,
        }

        [SerializeField] private ContextSound _selectSound;
        [SerializeField] private ContextSound _moveSelectionSound;
        [SerializeField] private ContextSound _backSound;
        [SerializeField] private ContextSound _carouelClick;
        [SerializeField] private ContextSound _carouselSlide;

        private AudioSource _source;

        private void OnEnable()
        {
            // The source is fetched again on each enable; PlaySound relies on it, so it must not
            // be called before this component has been enabled.
            _source = BaseSoundManager.Instance.GetOneShotAudioSource(BaseSoundManager.OneShotAudioType.UI);
        }

        public void PlaySound(SoundKey key)
        {
            ContextSound sound = GetClip(key);
            // Keys with no mapping, or mappings without a clip, play nothing.
            if (sound != null && sound.Clip != null)
            {
                // VolumeMod scales the one-shot, from 0 to 1.
                _source.PlayOneShot(sound.Clip, sound.VolumeMod);
            }
        }

        private ContextSound GetClip(SoundKey key)
        {
            // Several keys share clips: CarouselSlide and ScrollHorFast use the slide sound, and
            // ScrollHorSlow uses the click sound; None and any unlisted key return null.
            switch (key)
            {
                case SoundKey.Select:
                    return _selectSound;
                case SoundKey.Cancel:
                    return _backSound;
                case SoundKey.Move:
                    return _moveSelectionSound;
                case SoundKey.CarouselClick:
                    return _carouelClick;
                case SoundKey.CarouselSlide:
                case SoundKey.ScrollHorFast:
                    return _carouselSlide;
                case SoundKey.ScrollHorSlow:
                    return _carouelClick;
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// A clip with its volume factor; the default of 1 plays the clip at full one-shot volume.
    /// </summary>
    [Serializable]
    public class ContextSound
    {
        public AudioClip Clip;
        [Range(0, 1)]
        public float VolumeMod = 1f;
    }
}
