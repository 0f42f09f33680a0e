/*
 * Keeps a key-to-object table of registered music objects and plays, fades and clears them by key,
 * pushing two global modifiers to each one: a master level and an override level. A separate
 * override track stays outside the table and gets only the master level. SetOverrideMusicMod fades
 * the override level and sets the override track to one minus it, crossfading regular music
 * against that track. Music objects register themselves from their OnEnable, so objects enabled
 * before Instance is set do not register.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Norvonor.LPEngine.Sounds
{
    // Singleton class for handling music. Attach to a GameObject
    // Holds references to the active music objects and plays, fades or stops them
    // based on the circumstances.
    public class MusicManager : MonoBehaviour
    {
        [SerializeField] private MusicObject _overrideMusicObject;

        private Dictionary<string, BaseMusicObject> _activeMusicObjects;
        private float _masterVolumeMod = 1;
        private float _overrideVolumeMod = 1;

        private System.Action<float> _onOverrideVolumeChange;
        private System.Action<float> _onMasterMusicVolumeChange;
        private Coroutine _updateOverrideVolumeCoroutine;

        public static MusicManager Instance;

        /// <summary>
        /// Only the first MusicManager becomes Instance; any later one skips Init and leaves its
        /// table null.
        /// </summary>
        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;

                Init();
            }
        }

        private void Init()
        {
            _activeMusicObjects = new Dictionary<string, BaseMusicObject>();
        }

        /// <summary>
        /// Stores the level and broadcasts it; each object multiplies it into its own volume.
        /// </summary>
        public void SetMasterMusicVolumeLevel(float level)
        {
            _masterVolumeMod = level;
            _onMasterMusicVolumeChange?.Invoke(_masterVolumeMod);
        }

        /// <summary>
        /// The -= before += keeps a re-registered object from being subscribed twice. New objects
        /// are reparented under the manager and immediately handed the current modifiers, so they
        /// start in step with the others. Returns false for a duplicate key, which makes the caller
        /// deactivate itself.
        /// </summary>
        public bool RegisterMusicObject(BaseMusicObject mo)
        {
            if (mo == _overrideMusicObject) // this is the override_music so dont add it to the collection
            {
                _onMasterMusicVolumeChange -= mo.OnMasterVolumeChange;
                _onMasterMusicVolumeChange += mo.OnMasterVolumeChange;

                mo.OnMasterVolumeChange(_masterVolumeMod);
                return true;
            }

            if (!_activeMusicObjects.ContainsKey(mo.Key))
            {
                _activeMusicObjects.Add(mo.Key, mo);
                mo.transform.SetParent(transform);

                _onOverrideVolumeChange -= mo.OnOverrideVolumeChange;
                _onOverrideVolumeChange += mo.OnOverrideVolumeChange;

                _onMasterMusicVolumeChange -= mo.OnMasterVolumeChange;
                _onMasterMusicVolumeChange += mo.OnMasterVolumeChange;

                mo.OnOverrideVolumeChange(_overrideVolumeMod);
                mo.OnMasterVolumeChange(_masterVolumeMod);
                return true;
            }
            else return false;
        }

        public bool DeregisterMusicObject(BaseMusicObject mo)
        {
            if (mo == _overrideMusicObject)
            {
                _onMasterMusicVolumeChange -= mo.OnMasterVolumeChange;
            }

            // Removal requires the stored object to be this exact instance, so an object rejected
            // under the same key cannot evict the one that holds it.
            if (_activeMusicObjects.ContainsKey(mo.Key) && _activeMusicObjects[mo.Key] == mo)
            {
                _activeMusicObjects.Remove(mo.Key);
                _onMasterMusicVolumeChange -= mo.OnMasterVolumeChange;
                _onOverrideVolumeChange -= mo.OnOverrideVolumeChange;
                return true;
            }
            else return false;
        }

        public void PlayMusic(string key, float level = 1)
        {
            BaseMusicObject mo = GetMusicObject(key);

            if (mo != null)
            {
                mo.Play();
                mo.SetVolume(level);
            }
        }

        /// <summary>
        /// Deregistering before Clear removes the key now, so the later deregistration from
        /// OnDestroy finds nothing and returns false.
        /// </summary>
        public void StopMusic(string key)
        {
            var mo = GetMusicObject(key);
            if (mo != null)
            {
                if (_activeMusicObjects.ContainsKey(key))
                {
                    DeregisterMusicObject(mo);
                }
                mo.Clear(0f);
            }
        }

        public void SetVolume(string key, float level, float duration = 0, System.Action onVolumeSet = null)
        {
            BaseMusicObject mo = GetMusicObject(key);

            if (mo != null)
            {
                mo.SetVolume(level, duration, onVolumeSet);
            }
        }

        public void SetOverrideMusicTrack(MusicObject obj)
        {
            _overrideMusicObject = obj;             // set the override music object
            DeregisterMusicObject(_overrideMusicObject); // make sure that this isn't in the _activeMusicObjects

            var level = 1 - _overrideVolumeMod;     // swap the volume that it starts off
            _overrideMusicObject.SetVolume(level);
        }

        public void SetOverrideTrackVolume(float volume, float duration)
        {
            if (_overrideMusicObject != null)
            {
                if (!_overrideMusicObject.IsPlaying)
                {
                    _overrideMusicObject.Play();
                }

                _overrideMusicObject.SetVolume(volume, duration);
            }
        }

        /// <summary>
        /// A positive duration replaces any running fade with a new one. Zero or less applies the
        /// level at once and broadcasts it, leaving the override track's own volume unchanged.
        /// </summary>
        public void SetOverrideMusicMod(float volume, float duration)
        {
            if (duration > 0)
            {
                if (_updateOverrideVolumeCoroutine != null)
                {
                    StopCoroutine(_updateOverrideVolumeCoroutine);
                }
                _updateOverrideVolumeCoroutine = StartCoroutine(C_OverrideMusicVolumeChange(volume, duration));
            }
            else
            {
                _overrideVolumeMod = volume;
                _onOverrideVolumeChange?.Invoke(_overrideVolumeMod);
            }
        }

        /// <summary>
        /// Lerps the override level from its current value to the goal, broadcasting it each frame
        /// and setting the override track to one minus the level. Example: from 1 to 0 over 2
        /// seconds, after 1 second the level is 0.5 and the track plays at 0.5. Mathf.Lerp clamps
        /// the final overshooting step.
        /// </summary>
        private IEnumerator C_OverrideMusicVolumeChange(float goalVolumeMod, float duration)
        {
            var currentVolumeMod = _overrideVolumeMod;
            var timer = 0f;

            while (timer <= duration)
            {
                timer += Time.deltaTime;

                _overrideVolumeMod = Mathf.Lerp(currentVolumeMod, goalVolumeMod, timer / duration);

                _onOverrideVolumeChange?.Invoke(_overrideVolumeMod);

                if (_overrideMusicObject != null)
                {
                    _overrideMusicObject.SetVolume(1 - _overrideVolumeMod);
                }

                yield return 0;
            }

            // Setting the exact goal after the loop removes any leftover difference caused by
            // frame timing.
            _overrideVolumeMod = goalVolumeMod;

            _onOverrideVolumeChange?.Invoke(_overrideVolumeMod);

            if (_overrideMusicObject != null)
            {
                _overrideMusicObject.SetVolume(1 - _overrideVolumeMod);
            }

            _updateOverrideVolumeCoroutine = null;
        }

        /// <summary>
        /// Unsubscribes and clears each object, then empties the table. Destroy is deferred, so
        /// each object's OnDestroy deregistration runs later against the empty table and returns
        /// false.
        /// </summary>
        public void ClearAllMusic(float fadeDuration = 0)
        {
            foreach (KeyValuePair<string, BaseMusicObject> kvp in _activeMusicObjects)
            {
                _onMasterMusicVolumeChange -= kvp.Value.OnMasterVolumeChange;
                _onOverrideVolumeChange -= kvp.Value.OnOverrideVolumeChange;
                kvp.Value.Clear(fadeDuration);
            }

            _activeMusicObjects.Clear();
        }

        /// <summary>
        /// Returns null for a null, empty or unregistered key, so callers can pass any key.
        /// </summary>
        public BaseMusicObject GetMusicObject(string key)
        {
            if (!string.IsNullOrEmpty(key) && _activeMusicObjects.ContainsKey(key))
            {
                return _activeMusicObjects[key];
            }

            return null;
        }
    }
}
