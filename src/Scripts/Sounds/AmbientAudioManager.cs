/*
 * Tracks ambient AudioSources grouped by the name of their scene, so a whole scene's ambience can
 * be faded or destroyed together. Each AmbientAudioObject registers on enable; its group sets a
 * fade level while the manager pushes a master and an override volume through two delegates, and
 * the object multiplies all three. Init must run before any registration, since it sets Instance
 * and creates the dictionary. Registered objects are reparented under a child GameObject named
 * after their scene, and GetKeys returns the loaded scenes' names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using Norvonor.LPEngine.Utilities;

namespace Norvonor.LPEngine.Sounds {
    public class AmbientAudioManager : MonoBehaviour, IKeysProvider {
        public static AmbientAudioManager Instance;

        /// <summary>
        /// Each registered object subscribes to both; the product of these and its group level sets
        /// its volume.
        /// </summary>
        private Action<float> _onMasterAmbientVolumeChanged;
        private Action<float> _onOverrideAmbientVolumeChanged;

        /// <summary>
        /// Kept so a new override fade can stop the running one rather than both writing the value.
        /// </summary>
        private Coroutine _overrideAmbientVolumeCoroutine;

        private Dictionary<string, AmbientAudioGroup> _activeAmbientAudioObjects;

        /// <summary>
        /// Replaces any earlier Instance and starts an empty registry, so calling it again drops
        /// all existing groups from tracking without touching their objects.
        /// </summary>
        public void Init() {
            Instance = this;
            _activeAmbientAudioObjects = new Dictionary<string, AmbientAudioGroup>();
        }

        public void ClearAllAmbientAudio(float duration) {
            foreach(KeyValuePair<string, AmbientAudioGroup> kvp in _activeAmbientAudioObjects) {
                // A zero or negative duration destroys every object at once; otherwise the group
                // fades to 0 and destroys its objects when the fade ends.
                if(duration <= 0f) {
                    kvp.Value.ClearAudioGroup();
                } else {
                    kvp.Value.FadeAudioGroup(0f, duration, true, this);
                }
            }
            // Groups leave the dictionary at once even while their fades still run on this
            // manager, so a scene that registers again gets a fresh group.
            _activeAmbientAudioObjects.Clear();
        }

        private float _masterAmbientVolume = 1f;
        public void SetMasterAmbientVolume(float level) {
            _masterAmbientVolume = level;
            _onMasterAmbientVolumeChanged?.Invoke(_masterAmbientVolume);
        }

        public void SubscribeToOnMasterAmbientVolumeChanged(Action<float> onMasterVolumeChange) {
            // Removing before adding keeps one subscription per handler however often this is
            // called, and the immediate call hands the subscriber the current level.
            _onMasterAmbientVolumeChanged -= onMasterVolumeChange;
            _onMasterAmbientVolumeChanged += onMasterVolumeChange;
            onMasterVolumeChange?.Invoke(_masterAmbientVolume);
        }

        public void UnsubscribeToOnMasterAmbientVolumeChanged(Action<float> onMasterVolumeChange) {
            _onMasterAmbientVolumeChanged -= onMasterVolumeChange;
        }

        private float _overrideAmbientVolume = 1f;
        public void SetOverrideAmbientVolume(float level, float duration) {
            if(_overrideAmbientVolumeCoroutine != null) {
                StopCoroutine(_overrideAmbientVolumeCoroutine);
            }

            // A zero or negative duration sets and broadcasts the level at once.
            if(duration > 0f) {
                _overrideAmbientVolumeCoroutine = StartCoroutine(C_FadeOverrideVolume(level, duration));
            } else {
                _overrideAmbientVolume = level;
                _onOverrideAmbientVolumeChanged?.Invoke(_overrideAmbientVolume);
            }
        }

        private IEnumerator C_FadeOverrideVolume(float level, float duration) {
            float timer = 0f;

            // The fade starts from the current override, including a value left mid-way by a
            // stopped fade; from 0.2 to 1 over 2 s, after 0.5 s the level is 0.4.
            float startingVolume = _overrideAmbientVolume;

            while(timer < duration) {
                timer += Time.deltaTime;

                _overrideAmbientVolume = Mathf.Lerp(startingVolume, level, timer/duration);
                _onOverrideAmbientVolumeChanged?.Invoke(_overrideAmbientVolume);
                yield return 0;
            }

            // The last step can push t past 1, which Lerp clamps; this sets exactly the goal and
            // broadcasts it once more.
            _overrideAmbientVolume = level;
            _onOverrideAmbientVolumeChanged?.Invoke(_overrideAmbientVolume);

            _overrideAmbientVolumeCoroutine = null;
        }

        public bool RegisterAudio(AmbientAudioObject audioObj) {
            string sceneName = audioObj.SceneName;
            // A new group's level starts at 0, so objects from a fresh scene are silent until
            // FadeAudioLevels raises it.
            if (!_activeAmbientAudioObjects.ContainsKey(sceneName)) {
                _activeAmbientAudioObjects.Add(sceneName, new AmbientAudioGroup());
            }

            // AddAudioObject refuses a second object with the same Key, the hierarchy path; the
            // caller then gets false and nothing is subscribed or moved.
            if (_activeAmbientAudioObjects[sceneName].AddAudioObject(audioObj)) {
                // Same remove-then-add pattern as the public subscribe method; each handler is
                // then called once with the current level.
                _onMasterAmbientVolumeChanged -= audioObj.OnMasterAmbientVolumeChanged;
                _onMasterAmbientVolumeChanged += audioObj.OnMasterAmbientVolumeChanged;
                audioObj.OnMasterAmbientVolumeChanged(_masterAmbientVolume);

                _onOverrideAmbientVolumeChanged -= audioObj.OnOverrideAmbientVolumeChanged;
                _onOverrideAmbientVolumeChanged += audioObj.OnOverrideAmbientVolumeChanged;
                audioObj.OnOverrideAmbientVolumeChanged(_overrideAmbientVolume);

                // Find with a plain name looks only at direct children, so each scene gets one
                // container under the manager, created on first use.
                Transform sceneContainer = transform.Find(sceneName);
                if(sceneContainer == null) {
                    sceneContainer = new GameObject(sceneName).transform;
                    sceneContainer.SetParent(transform);
                }
                // Reparenting changes the object's hierarchy path, but its Key was read in Awake,
                // so the group still uses the earlier path.
                audioObj.transform.SetParent(sceneContainer);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes the object from its group only; its volume delegates stay subscribed.
        /// </summary>
        public void DeregisterAudio(AmbientAudioObject audioObject) {
            if (_activeAmbientAudioObjects.ContainsKey(audioObject.SceneName)) {
                _activeAmbientAudioObjects[audioObject.SceneName].RemoveAudioObject(audioObject);
            }
        }

        /// <summary>
        /// Unknown scene names are ignored.
        /// </summary>
        public void FadeAudioLevels(string sceneName, float level, float duration, bool destroyOnComplete) {
            if (_activeAmbientAudioObjects.ContainsKey(sceneName)) {
                _activeAmbientAudioObjects[sceneName].FadeAudioGroup(level, duration, destroyOnComplete, this);
            }
        }

        public string[] GetKeys() {
            int sceneCount = SceneManager.sceneCount;
            List<string> keys = new List<string>(sceneCount);
            for (int i = 0; i < sceneCount; i++) {
                Scene scene = SceneManager.GetSceneAt(i);
                keys.Add(scene.name);
            }

            return keys.ToArray();
        }

        /// <summary>
        /// Holds one scene's objects keyed by path with a shared fade level, and runs its fades as
        /// coroutines on the MonoBehaviour passed in, as it is not a component itself.
        /// </summary>
        private class AmbientAudioGroup {
            private float _currentLevel;
            private float _goalLevel;
            private Dictionary<string, AmbientAudioObject> _audioObjects = new Dictionary<string, AmbientAudioObject>();
            private Coroutine _activeFadeCoroutine;

            public bool AddAudioObject(AmbientAudioObject audioObject) {
                if (!_audioObjects.ContainsKey(audioObject.Key)) {
                    _audioObjects.Add(audioObject.Key, audioObject);
                    // A newly added object takes the group's current level at once.
                    audioObject.SetVolume(_currentLevel);
                    return true;
                }
                return false;
            }

            public void RemoveAudioObject(AmbientAudioObject audioObject) {
                if (_audioObjects.ContainsKey(audioObject.Key)) {
                    _audioObjects.Remove(audioObject.Key);
                }
            }

            public void ClearAudioGroup() {
                foreach(KeyValuePair<string, AmbientAudioObject> kvp in _audioObjects) {
                    // Each object destroys its own GameObject.
                    kvp.Value.ClearAudioObject();
                }
                _audioObjects.Clear();
            }

            public void FadeAudioGroup(float level, float duration, bool clearOnFinish, MonoBehaviour source) {
                // The goal is stored before stopping any old fade, and the new fade starts from
                // the current, possibly mid-fade, level.
                _goalLevel = level;

                if(_activeFadeCoroutine != null) {
                    source.StopCoroutine(_activeFadeCoroutine);
                }
                _activeFadeCoroutine = source.StartCoroutine(C_FadeAudio(duration, clearOnFinish));
            }

            private IEnumerator C_FadeAudio(float duration, bool clearOnFinish) {
                float timer = 0f;

                float startingLevel = _currentLevel;

                // With <= the loop runs at least once even for a zero duration; timer/duration is
                // then infinite, which Lerp clamps to the goal.
                while(timer <= duration) {
                    timer += Time.deltaTime;

                    _currentLevel = Mathf.Lerp(startingLevel, _goalLevel, timer/duration);
                    foreach(KeyValuePair<string, AmbientAudioObject> kvp in _audioObjects) {
                        kvp.Value.SetVolume(_currentLevel);
                    }

                    yield return 0;
                }

                _currentLevel = _goalLevel;

                // Destroys every object in the group at that point, including any added during the
                // fade.
                if (clearOnFinish) {
                    ClearAudioGroup();
                }

                _activeFadeCoroutine = null;
            }

            public override string ToString() {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (KeyValuePair<string, AmbientAudioObject> kvp in _audioObjects) {
                    // One line per entry, pairing the key with the object's full name.
                    string s = string.Format("Key: {0} Value: {1}", kvp.Key, kvp.Value.gameObject.FullName());
                    sb.AppendLine(s);
                }

                return sb.ToString();
            }
        }
    }
}
