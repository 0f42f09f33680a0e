/*
 * Ambient AudioSource that registers with AmbientAudioManager while enabled and sets its volume to
 * its editor volume times the group fade level, the master level and the override level. Its key
 * is its hierarchy path and its group is its scene, both captured in Awake.
 */
using UnityEngine;
using Norvonor.LPEngine.Utilities;

namespace Norvonor.LPEngine.Sounds {
    [RequireComponent(typeof(AudioSource))]
    public class AmbientAudioObject : MonoBehaviour {
        public string Key {
            get { return _fullName; }
        }

        public string SceneName {
            get { return _sceneName; }
        }

        public bool IsRegistered {
            get { return _isRegistered; }
        }

        private string _fullName;
        private string _sceneName;
        private bool _isRegistered;

        private AudioSource _source;
        private float _baseLevel = 1f;
        private float _currentLevel = 1f;
        private float _masterVolumeLevel = 1f;
        private float _overrideVolumeLevel = 1f;

        private void Awake() {
            _fullName = gameObject.FullPath();
            _sceneName = gameObject.scene.name;

            _source = GetComponent<AudioSource>();
            _baseLevel = _source.volume;
        }

        private void OnEnable() {
            if (AmbientAudioManager.Instance != null) {
                // A refused registration, such as a second object with the same path in the same
                // scene, deactivates this GameObject.
                if (AmbientAudioManager.Instance.RegisterAudio(this)) {
                    _isRegistered = true;
                } else {
                    gameObject.SetActive(false);
                }
            }
        }

        private void OnDisable() {
            // Objects never registered, including ones deactivated above, skip deregistration; the
            // flag is cleared first.
            if (_isRegistered && AmbientAudioManager.Instance != null) {
                _isRegistered = false;
                AmbientAudioManager.Instance.DeregisterAudio(this);
            }
        }

        /// <summary>
        /// Called by the group when it is cleared; when the destroy takes effect, OnDisable finds
        /// _isRegistered already false and does not deregister.
        /// </summary>
        public void ClearAudioObject() {
            if(AmbientAudioManager.Instance != null) {
                AmbientAudioManager.Instance.UnsubscribeToOnMasterAmbientVolumeChanged(OnMasterAmbientVolumeChanged);
            }
            _isRegistered = false;
            Destroy(gameObject);
        }

        private float CurrentVolumeLevel() {
            // Editor volume 0.8, group level 0.5, master 1 and override 0.5 give 0.8 × 0.5 × 1 ×
            // 0.5 = 0.2.
            return _currentLevel * _masterVolumeLevel * _overrideVolumeLevel;
        }

        public void SetVolume(float level) {
            _currentLevel = _baseLevel * level;
            UpdateSource();
        }

        public void OnOverrideAmbientVolumeChanged(float newLevel) {
            _overrideVolumeLevel = newLevel;
            UpdateSource();
        }

        public void OnMasterAmbientVolumeChanged(float newLevel) {
            _masterVolumeLevel = newLevel;
            UpdateSource();
        }

        private void UpdateSource() {
            if(_source != null) {
                _source.volume = CurrentVolumeLevel();
            }
        }

        public override string ToString() {
            return string.Format("{0} - {1}", _sceneName, _fullName);
        }

    }
}
