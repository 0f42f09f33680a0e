/*
 * Plays one clip on an AudioSource at a volume equal to a base level times three modifiers: its
 * own _volumeMod plus the master and override levels pushed by MusicManager. The source comes from
 * the inspector or is borrowed from BaseSoundManager when the object registers, and it is returned
 * on deregistration or Clear. Timed volume changes run in a single coroutine that reads shared
 * fields, so later calls retarget that coroutine instead of starting another.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Sounds
{
    public class MusicObject : BaseMusicObject
    {
        [SerializeField] private AudioClip _clip;
        [SerializeField] private float _volumeMod = 1;

        [Header("Optional")]
        [SerializeField] protected AudioSource _source;

        /// <summary>
        /// Stays -1 when the inspector supplies the source, since only a borrowed source gets an
        /// id.
        /// </summary>
        private int _sourceId = -1;

        private float _startVolume = 1;
        private float _goalVolume = 1;

        private float _timer;

        private float _baseLevel = 1;

        private float _overrideVolumeLevel = 1;
        private float _masterVolumeLevel = 1;

        private float _volumeChangeDuration;

        private Coroutine _volumeChangeCoroutine;

        private System.Action _onVolumeReached;

        public AudioClip Clip { get => _clip; set => _clip = value; }

        /// <summary>
        /// Example: _volumeMod 0.8, master 0.5 and override 1 give 0.4, so a base level of 1 plays
        /// at 0.4.
        /// </summary>
        private float TotalVolumeMod() => _volumeMod * _masterVolumeLevel * _overrideVolumeLevel;

        private void LoadClip(AudioClip clip)
        {
            _clip = clip;

            if (_source == null)
            {
                _source = BaseSoundManager.Instance.GetAudioSource(out _sourceId);
                _source.spatialBlend = 0;
                _source.loop = true;

                _source.clip = _clip;
            }
            else
            {
                _source.clip = _clip;
            }
        }

        public override void OnRegisterComplete()
        {
            LoadClip(_clip);
        }

        public override void OnDeregisterComplete()
        {
            BaseSoundManager.Instance.ReleaseAudioSource(_sourceId, 0);
        }

        public override bool IsPlaying => _source.isPlaying;

        public override void Play()
        {
            if (!_source.isPlaying)
            {
                _source.Play();
            }
        }

        public override void Pause()
        {
            _source.Pause();
        }

        public override void Stop()
        {
            _source.Stop();
        }

        /// <summary>
        /// Without a fade it stops, releases and destroys at once. With a fade it first fades to
        /// zero and runs the same steps as the completion callback.
        /// </summary>
        public override void Clear(float fadeDuration = 0)
        {
            void OnClearComplete()
            {
                _source.Stop();
                BaseSoundManager.Instance.ReleaseAudioSource(_sourceId, 0);
                Destroy(gameObject);
            }

            if (fadeDuration <= 0)
            {
                OnClearComplete();
            }
            else
            {
                SetVolume(0, fadeDuration, OnClearComplete);
            }
        }

        public override void SetVolume(float level)
        {
            _baseLevel = level;
            _source.volume = _baseLevel * TotalVolumeMod();
        }

        /// <summary>
        /// If a fade is already running, the new target, duration and start volume go into the
        /// fields it reads and its timer resets, so it continues from the current volume. Any
        /// earlier callback is replaced and not invoked.
        /// </summary>
        public override void SetVolume(float level, float duration, System.Action onVolumeReached = null)
        {
            _baseLevel = level;
            _onVolumeReached = onVolumeReached;

            // Arguments to C_ChangeVolume()
            _timer = 0;
            _volumeChangeDuration = duration;
            _goalVolume = _baseLevel;
            // _startVolume is the audible volume, modifiers included, while the goal is multiplied
            // by the modifiers afresh each frame.
            _startVolume = _source.volume;

            // Make sure the source is playing when the volume is raised
            if (level > 0 && _source != null && !_source.isPlaying)
            {
                _source.Play();
            }

            if (_volumeChangeCoroutine == null)
            {
                _volumeChangeCoroutine = StartCoroutine(C_ChangeVolume());
            }
        }

        /// <summary>
        /// During a fade the coroutine already picks up the new level through TotalVolumeMod, so
        /// only an idle object writes the volume here.
        /// </summary>
        public override void OnOverrideVolumeChange(float volume)
        {
            _overrideVolumeLevel = volume;
            if (_volumeChangeCoroutine == null && _source != null)
            {
                _source.volume = _baseLevel * TotalVolumeMod();
            }
        }

        public override void OnMasterVolumeChange(float volume)
        {
            _masterVolumeLevel = volume;
            if (_volumeChangeCoroutine == null && _source != null)
            {
                _source.volume = _baseLevel * TotalVolumeMod();
            }
        }

        /// <summary>
        /// A zero duration skips the loop and jumps to the goal. Example: start 1, goal 0.5,
        /// modifiers 1 and duration 2 give 0.75 after 1 second.
        /// </summary>
        private System.Collections.IEnumerator C_ChangeVolume()
        {
            while (_timer < _volumeChangeDuration)
            {
                _timer += Time.deltaTime;
                var p = _timer / _volumeChangeDuration;
                var v = Mathf.Lerp(_startVolume, _goalVolume * TotalVolumeMod(), p);
                _source.volume = v;

                yield return 0;
            }

            // The callback and the coroutine handle are cleared before invoking, so the callback
            // can start a new timed change.
            var onVolumeReached = _onVolumeReached;
            _onVolumeReached = null;

            _source.volume = _goalVolume * TotalVolumeMod();
            _volumeChangeCoroutine = null;

            onVolumeReached?.Invoke();
        }
    }
}
