/*
 * Abstract contract for the component that controls listener volume and placement; the
 * AudioListener is assigned in the Inspector and exposed read-only through Listener.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Sounds {
    public abstract class BaseAudioListenerController : MonoBehaviour {
        public abstract float MasterVolumeMod { get; }

        [SerializeField]
        private AudioListener _audioListener;

        public AudioListener Listener {
            get { return _audioListener; }
        }

        public abstract void Init();
        public abstract void SetMasterVolumeLevel(float level);
        public abstract void SetVolume(float level);
        public abstract void ChangeVolume(float amount);
        public abstract void TransitionVolume(float goalVolume, float duration);
    }
}
