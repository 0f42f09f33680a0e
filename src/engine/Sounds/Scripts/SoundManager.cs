/*
 * Pools AudioSource child objects: GetAudioSource hands out a source under a new integer id, and
 * ReleaseAudioSource fades that source, resets it and returns it to the pool. A shared source for
 * each OneShotAudioType plays one-shots, with the UI and ambient sources following master levels.
 * The collections are created only in OnSetSingleton, so every other method relies on it having
 * run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Norvonor.LPEngine.Sounds
{
    public class SoundManager : BaseSoundManager
    {
        private Dictionary<int, AudioSource> _activeSourceDict;
        private Dictionary<OneShotAudioType, AudioSource> _oneShotSourceDict;

        /// <summary>
        /// Incremented before each use, so handed-out ids start at 1 and never repeat.
        /// </summary>
        private int _audioIdKey;
        private const int ONE_SHOT_ID_KEY = -100;

        private List<AudioSource> _sourcePool;

        /// <summary>
        /// Gates the ambient volume subscription in Start.
        /// </summary>
        private bool _isSingleton;

        private float _uiMasterVolume = 1f;
        private float _ambientMasterVolume = 1f;

        protected override void OnSetSingleton()
        {
            _sourcePool = new List<AudioSource>();
            _activeSourceDict = new Dictionary<int, AudioSource>();
            _oneShotSourceDict = new Dictionary<OneShotAudioType, AudioSource>();
            _isSingleton = true;
        }

        private void Start()
        {
            if (_isSingleton && AmbientAudioManager.Instance != null)
            {
                AmbientAudioManager.Instance.SubscribeToOnMasterAmbientVolumeChanged(OnMasterAmbientVolumeChanged);
            }
        }

        private void OnMasterAmbientVolumeChanged(float newValue)
        {
            _ambientMasterVolume = newValue;
            // Creates the ambient one-shot source if it does not exist yet.
            GetOneShotAudioSource(OneShotAudioType.Ambient).volume = _ambientMasterVolume;
        }

        public override void SetUiMasterVolume(float level)
        {
            _uiMasterVolume = level;
            GetOneShotAudioSource(OneShotAudioType.UI).volume = _uiMasterVolume;
        }

        public override AudioSource GetAudioSource(out int id)
        {
            AudioSource source = null;

            _audioIdKey++;
            // A fresh id is never in the active table, so this takes a pooled source or creates a
            // new one.
            source = GetAudioSourceInstance(_audioIdKey);
            id = _audioIdKey;

            if (source != null)
            {
                source.gameObject.SetActive(true);
            }

            return source;
        }

        public override AudioSource GetOneShotAudioSource(OneShotAudioType type)
        {
            if (!_oneShotSourceDict.ContainsKey(type))
            {
                // CreateNewAudioSource also records the source in the active table under this key.
                int key = ONE_SHOT_ID_KEY - (int)type;

                var source = CreateNewAudioSource(key);
                
                switch (type)
                {
                    case OneShotAudioType.Ambient:
                        source.volume = _ambientMasterVolume;
                        break;
                    case OneShotAudioType.UI:
                        source.volume = _uiMasterVolume;
                        break;
                }

                _oneShotSourceDict.Add(type, source);
            }

            return _oneShotSourceDict[type];
        }

        /// <summary>
        /// Ids not in the active table are ignored. The entry is removed at once, so a second
        /// release of the same id does nothing even while the fade runs. Coroutines cannot start on
        /// an inactive GameObject, so an inactive manager resets the source immediately.
        /// </summary>
        public override void ReleaseAudioSource(int id, float fade = 0)
        {
            if (id != ONE_SHOT_ID_KEY && _activeSourceDict.ContainsKey(id))
            {
                AudioSource source = _activeSourceDict[id];

                if (gameObject.activeInHierarchy)
                {
                    StartCoroutine(C_ReleaseAudioSource(source, fade));
                }
                else
                {
                    if (source.isPlaying)
                    {
                        source.Stop();
                    }

                    source.clip = null;
                    source.volume = 0;
                    source.gameObject.SetActive(false);
                    _sourcePool.Add(source);
                }

                _activeSourceDict.Remove(id);
            }
        }

        /// <summary>
        /// volumeScale multiplies the shared source's volume, which holds the master level for the
        /// UI and ambient types.
        /// </summary>
        public override void PlayOneShot(AudioClip clip, float volumeScale = 1f, OneShotAudioType audioType = OneShotAudioType.Ambient)
        {
            AudioSource source = GetOneShotAudioSource(audioType);

            source.PlayOneShot(clip, volumeScale);
        }

        // ADVANCED ============================================================================================================================

        private IEnumerator C_ReleaseAudioSource(AudioSource source, float fade)
        {
            float timer = 0;
            float sourceStartVolume = source.volume;

            while (timer < fade)
            {
                timer += Time.deltaTime;
                float per = timer / fade;
                float value = Mathf.Lerp(sourceStartVolume, 0, per);
                source.volume = value;

                yield return 0;
            }

            if (source.isPlaying)
            {
                source.Stop();
            }

            source.clip = null;
            source.volume = 0;
            source.gameObject.SetActive(false);
            _sourcePool.Add(source);
        }

        // PRIVATE ========================================================================================================================

        private AudioSource GetAudioSourceInstance(int id)
        {
            if (_activeSourceDict.ContainsKey(id))
            {
                return _activeSourceDict[id];
            }

            // Pooled sources are reused oldest first, from the front of the list.
            if (_sourcePool.Count > 0)
            {
                AudioSource instance = _sourcePool[0];
                _sourcePool.RemoveAt(0);
                _activeSourceDict.Add(id, instance);

                return instance;
            }

            return CreateNewAudioSource(id);
        }

        private AudioSource CreateNewAudioSource(int id)
        {
            // Every new source is a child GameObject named with its id and recorded in the active
            // table.
            GameObject go = new GameObject(string.Format("audio_source_{0}", id));
            go.transform.SetParent(transform);
            AudioSource source = go.AddComponent<AudioSource>();
            _activeSourceDict.Add(id, source);
            return source;
        }
    }
}
