/*
 * Base for components that register with MusicManager when enabled and deregister when destroyed,
 * and expose the playback and volume controls the manager drives by key. Subclasses finish setup
 * in OnRegisterComplete and release resources in OnDeregisterComplete, and each runs only when the
 * manager accepted the change.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Sounds
{
    // Defines the contract for music objects (music source with clip reference and key)
    // that are handled and played by the MusicManager
    public abstract class BaseMusicObject : MonoBehaviour, IKeyed
    {
        [KeyedStringDropdown(
            typeof(Norvonor.LPEngine.Actions.PlayMusicAction),
            typeof(Norvonor.LPEngine.Actions.StopMusicAction)
        )]
        [SerializeField] private string _key;
        public string Key { get => _key; set => _key = value; }

        /// <summary>
        /// With no MusicManager present nothing registers and OnRegisterComplete never runs. A
        /// refused registration, such as a key already held by another object, deactivates this
        /// GameObject.
        /// </summary>
        protected virtual void OnEnable()
        {
            if (MusicManager.Instance != null)
            {
                if (MusicManager.Instance.RegisterMusicObject(this))
                {
                    OnRegisterComplete();
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }

        protected void OnDestroy()
        {
            if (MusicManager.Instance != null)
            {
                if (MusicManager.Instance.DeregisterMusicObject(this))
                {
                    OnDeregisterComplete();
                }
            }
        }

        public abstract void OnRegisterComplete();

        public abstract void OnDeregisterComplete();

        public abstract bool IsPlaying { get; }

        public abstract void Play();

        public abstract void Pause();

        public abstract void Stop();

        public abstract void Clear(float fadeDuration = 0);

        public abstract void SetVolume(float level);

        public abstract void SetVolume(float level, float duration, System.Action onVolumeReached = null);

        /// <summary>
        /// Both volume handlers receive the manager's current modifiers on registration and again
        /// on every change.
        /// </summary>
        public abstract void OnOverrideVolumeChange(float volume);

        public abstract void OnMasterVolumeChange(float volume);
    }
}
