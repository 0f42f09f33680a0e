/*
 * Abstract singleton base for the sound manager: the first instance to run Awake becomes Instance
 * and calls OnSetSingleton, while later ones disable themselves. Subclasses hand out AudioSources
 * with an integer id that is passed back to ReleaseAudioSource, optionally with a fade, and play
 * one-shot clips by category.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Sounds {
    public abstract class BaseSoundManager : MonoBehaviour {
        public static BaseSoundManager Instance;

        public enum OneShotAudioType {
            Ambient = 0,
            UI = 1,
            Music = 2,
        }

        public void Awake() {
            if (Instance == null) {
                Instance = this;
                OnSetSingleton();
            } else {
                enabled = false;
            }
        }
        protected abstract void OnSetSingleton();

        public abstract void SetUiMasterVolume(float level);

        public abstract AudioSource GetAudioSource(out int id);
        public abstract AudioSource GetOneShotAudioSource(OneShotAudioType type);
        public abstract void ReleaseAudioSource(int id, float fade = 0f);
        public abstract void PlayOneShot(AudioClip clip, float volumeScale = 1f, OneShotAudioType audioType = OneShotAudioType.Ambient);
    }
}
