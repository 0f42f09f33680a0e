// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): AudioSource, a sound player whose playback is
// followed in game time: a clip plays for its length (scaled by pitch) unless it loops; one-shots play alongside it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_audioClip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private int m_Priority = 128;
        [SerializeField] private float m_SpatialBlend;
        [SerializeField] private bool m_Spatialize;
        [SerializeField] private bool m_PlayOnAwake = true;

        private readonly List<OneShot> _oneShots = new List<OneShot>();
        private bool _mainPlaying;
        private float _mainPosition;
        private bool _paused;
        private float _anchorTime;

        private sealed class OneShot
        {
            public AudioClip Clip;
            public float VolumeScale;
            public float Remaining;
        }

        public AudioClip clip
        {
            get => m_audioClip;
            set
            {
                if (value != m_audioClip)
                {
                    Settle();
                    _mainPlaying = false;
                    _mainPosition = 0f;
                }
                m_audioClip = value;
            }
        }

        public float volume
        {
            get => m_Volume;
            set => m_Volume = Mathf.Clamp01(value);
        }

        public bool loop
        {
            get => m_Loop;
            set
            {
                Settle();
                m_Loop = value;
            }
        }

        public int priority
        {
            get => m_Priority;
            set => m_Priority = Mathf.Clamp(value, 0, 256);
        }

        public float spatialBlend
        {
            get => m_SpatialBlend;
            set => m_SpatialBlend = Mathf.Clamp01(value);
        }

        public bool spatialize
        {
            get => m_Spatialize;
            set => m_Spatialize = value;
        }

        public float time
        {
            get
            {
                Settle();
                return _mainPosition;
            }
            set
            {
                Settle();
                _mainPosition = m_audioClip == null ? 0f : Mathf.Clamp(value, 0f, m_audioClip.length);
            }
        }

        public bool isPlaying
        {
            get
            {
                Settle();
                return isActiveAndEnabled && !_paused && (_mainPlaying || _oneShots.Count > 0);
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            Settle();
            if (_paused)
            {
                _paused = false;
                if (_mainPlaying)
                {
                    return;
                }
            }
            if (m_audioClip == null)
            {
                return;
            }
            if (_mainPlaying)
            {
                _mainPosition = 0f;
            }
            _mainPlaying = true;
            Settle();
        }

        public void Pause()
        {
            Settle();
            if (_mainPlaying || _oneShots.Count > 0)
            {
                _paused = true;
            }
        }

        public void Stop()
        {
            _mainPlaying = false;
            _mainPosition = 0f;
            _paused = false;
            _oneShots.Clear();
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null)
            {
                Debug.LogError("PlayOneShot was called with a null AudioClip.");
                return;
            }
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            Settle();
            _oneShots.Add(new OneShot { Clip = clip, VolumeScale = volumeScale, Remaining = clip.length });
            Settle();
        }

        internal AudioClip[] PlayingOneShots()
        {
            Settle();
            return _oneShots.ConvertAll(shot => shot.Clip).ToArray();
        }

        // Brings the playback positions up to the current game time and ends what has finished.
        private void Settle()
        {
            var now = Time.time;
            if (!_paused)
            {
                // Playback advances with Time.time, so Time.timeScale speeds it up, slows it down
                // or freezes it. In Unity, audio runs on its own clock and timeScale does not
                // affect it. Math.Abs also makes a negative pitch play forward here, while Unity
                // plays the clip backwards.
                var advance = (now - _anchorTime) * Math.Abs(m_Pitch);
                if (_mainPlaying)
                {
                    _mainPosition += advance;
                }
                foreach (var shot in _oneShots)
                {
                    shot.Remaining -= advance;
                }
            }
            _anchorTime = now;
            _oneShots.RemoveAll(shot => shot.Remaining <= 0f);
            if (!_mainPlaying)
            {
                return;
            }
            var length = m_audioClip == null ? 0f : m_audioClip.length;
            if (m_audioClip == null || (!m_Loop && _mainPosition >= length))
            {
                _mainPlaying = false;
                _mainPosition = 0f;
            }
            else if (m_Loop)
            {
                _mainPosition = length > 0f ? _mainPosition % length : 0f;
            }
        }

        private void OnEnable()
        {
            if (m_PlayOnAwake && m_audioClip != null)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            Stop();
        }
    }
}
